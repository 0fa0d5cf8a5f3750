// Stand-in for PListNet, written for this project: loads a plist (XML or binary form, told apart by
// the "bplist00" header) and saves one in either form.
using System.Text;

namespace PListNet
{
    public static class PList
    {
        public static PNode Load(Stream stream)
        {
            var buffered = new MemoryStream();
            stream.CopyTo(buffered);
            var bytes = buffered.ToArray();
            if (bytes.Length >= BinaryFormat.Header.Length
                && Encoding.ASCII.GetString(bytes, 0, BinaryFormat.Header.Length) == BinaryFormat.Header)
            {
                return BinaryFormat.Read(bytes);
            }

            buffered.Position = 0;
            return XmlFormat.Read(buffered);
        }

        public static void Save(PNode rootNode, Stream outStream, PListFormat format)
        {
            if (format == PListFormat.Binary)
            {
                BinaryFormat.Write(rootNode, outStream);
            }
            else
            {
                XmlFormat.Write(rootNode, outStream);
            }
        }
    }
}
