// Stand-in for PListNet, written for this project: the XML form of a plist.
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using PListNet.Nodes;

namespace PListNet
{
    internal static class XmlFormat
    {
        public static PNode Read(Stream stream)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using var reader = XmlReader.Create(stream, settings);
            var root = XDocument.Load(reader).Root;
            if (root == null || root.Name.LocalName != "plist")
            {
                throw new FormatException("The stream holds no plist.");
            }

            var node = root.Elements().FirstOrDefault();
            return node == null ? null : ReadNode(node);
        }

        private static PNode ReadNode(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "dict":
                    var dictionary = new DictionaryNode();
                    var children = element.Elements().ToList();
                    for (var i = 0; i + 1 < children.Count; i += 2)
                    {
                        if (children[i].Name.LocalName != "key")
                        {
                            throw new FormatException($"A plist dict holds <{children[i].Name.LocalName}> where a <key> belongs.");
                        }

                        dictionary[children[i].Value] = ReadNode(children[i + 1]);
                    }

                    return dictionary;
                case "array":
                    var array = new ArrayNode();
                    foreach (var child in element.Elements())
                    {
                        array.Add(ReadNode(child));
                    }

                    return array;
                case "string":
                    return new StringNode(element.Value);
                case "integer":
                    return new IntegerNode(long.Parse(element.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture));
                case "real":
                    return new RealNode(double.Parse(element.Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture));
                case "true":
                    return new BooleanNode(true);
                case "false":
                    return new BooleanNode(false);
                // A <data>, <date> or any other element not named above throws here, unlike
                // PListNet, which reads <data> and <date> into its own data and date nodes; this
                // stub has no node types for them.
                default:
                    throw new NotSupportedException($"The plist element <{element.Name.LocalName}> is not supported.");
            }
        }

        public static void Write(PNode rootNode, Stream stream)
        {
            var settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                IndentChars = "\t",
                NewLineChars = "\n",
                CloseOutput = false
            };
            using var writer = XmlWriter.Create(stream, settings);
            writer.WriteStartDocument();
            writer.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
            writer.WriteStartElement("plist");
            writer.WriteAttributeString("version", "1.0");
            WriteNode(writer, rootNode);
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        private static void WriteNode(XmlWriter writer, PNode node)
        {
            switch (node)
            {
                case DictionaryNode dictionary:
                    writer.WriteStartElement("dict");
                    foreach (var item in dictionary)
                    {
                        writer.WriteElementString("key", item.Key);
                        WriteNode(writer, item.Value);
                    }

                    writer.WriteEndElement();
                    break;
                case ArrayNode array:
                    writer.WriteStartElement("array");
                    foreach (var item in array)
                    {
                        WriteNode(writer, item);
                    }

                    writer.WriteEndElement();
                    break;
                case StringNode text:
                    writer.WriteElementString("string", text.Value ?? string.Empty);
                    break;
                case IntegerNode integer:
                    writer.WriteElementString("integer", integer.Value.ToString(CultureInfo.InvariantCulture));
                    break;
                case RealNode real:
                    writer.WriteElementString("real", real.Value.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case BooleanNode boolean:
                    writer.WriteStartElement(boolean.Value ? "true" : "false");
                    writer.WriteEndElement();
                    break;
                // Only the six node types above can be written, so a tree holding any other PNode
                // fails here, where PListNet also writes its data and date nodes.
                default:
                    throw new NotSupportedException($"The plist node {node?.GetType().Name ?? "null"} cannot be saved.");
            }
        }
    }
}
