/*
 * Wraps a single XmlDocument that starts with a 1.0 UTF-8 declaration. Callers create elements and
 * attributes through this helper and attach them, and Save writes the result to a path.
 * AppendDocument adds nodes at document level, where XmlDocument accepts only one root element.
 */
using System.Xml;

namespace Common.Infrastructure.Common
{
    public class XmlHelper
    {
        private XmlDocument _document;

        public XmlHelper()
        {
            _document = new XmlDocument();
            var declaration = _document.CreateXmlDeclaration("1.0", "UTF-8", null);
            AppendDocument(declaration);
        }

        public XmlNode CreateXmlNode(string name, string value = null, XmlAttribute attribute = null)
        {
            var node = _document.CreateElement(name);

            // A null or empty value leaves the element without text content.
            if (!string.IsNullOrEmpty(value))
            {
                node.InnerText = value;
            }

            if (attribute != null)
            {
                // The attribute should come from CreateXmlAttribute, because XmlDocument rejects
                // attributes created by another document.
                node.Attributes.Append(attribute);
            }

            return node;
        }

        public void AppendDocument(XmlNode node)
        {
            _document.AppendChild(node);
        }

        public XmlAttribute CreateXmlAttribute(string name, string value)
        {
            var attribute = _document.CreateAttribute(name);
            attribute.Value = value;
            return attribute;
        }

        public void Save(string path)
        {
            _document.Save(path);
        }
    }
}
