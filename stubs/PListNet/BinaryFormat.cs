// Stand-in for PListNet, written for this project: the binary form of a plist ("bplist00": objects,
// an offset table and a 32-byte trailer, numbers big-endian).
using System.Buffers.Binary;
using System.Text;
using PListNet.Nodes;

namespace PListNet
{
    internal static class BinaryFormat
    {
        public const string Header = "bplist00";

        public static PNode Read(byte[] data)
        {
            if (data.Length < Header.Length + 32)
            {
                throw new FormatException("The binary plist is too short.");
            }

            var trailer = data.Length - 32;
            var offsetSize = data[trailer + 6];
            var refSize = data[trailer + 7];
            var objectCount = (int)BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(trailer + 8));
            var topObject = (int)BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(trailer + 16));
            var offsetTable = (int)BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(trailer + 24));
            var offsets = new int[objectCount];
            for (var i = 0; i < objectCount; i++)
            {
                offsets[i] = (int)ReadUnsigned(data, offsetTable + i * offsetSize, offsetSize);
            }

            return new Reader(data, offsets, refSize).ReadObject(topObject);
        }

        private static ulong ReadUnsigned(byte[] data, int position, int size)
        {
            ulong value = 0;
            for (var i = 0; i < size; i++)
            {
                value = (value << 8) | data[position + i];
            }

            return value;
        }

        private sealed class Reader
        {
            private readonly byte[] _data;
            private readonly int[] _offsets;
            private readonly int _refSize;

            public Reader(byte[] data, int[] offsets, int refSize)
            {
                _data = data;
                _offsets = offsets;
                _refSize = refSize;
            }

            public PNode ReadObject(int index)
            {
                var position = _offsets[index];
                var marker = _data[position];
                var type = marker >> 4;
                var info = marker & 0x0F;
                switch (type)
                {
                    case 0x0 when info == 0x8:
                        return new BooleanNode(false);
                    case 0x0 when info == 0x9:
                        return new BooleanNode(true);
                    case 0x1:
                        // Eight and sixteen bytes hold a signed value; the low eight bytes carry it.
                        var size = 1 << info;
                        return new IntegerNode((long)ReadUnsigned(_data, position + 1 + Math.Max(0, size - 8), Math.Min(size, 8)));
                    case 0x2:
                        return new RealNode(info == 2
                            ? BinaryPrimitives.ReadSingleBigEndian(_data.AsSpan(position + 1))
                            : BinaryPrimitives.ReadDoubleBigEndian(_data.AsSpan(position + 1)));
                    case 0x5:
                    {
                        var length = ReadLength(info, ref position);
                        return new StringNode(Encoding.ASCII.GetString(_data, position, length));
                    }
                    case 0x6:
                    {
                        var length = ReadLength(info, ref position);
                        return new StringNode(Encoding.BigEndianUnicode.GetString(_data, position, length * 2));
                    }
                    case 0x7:
                    {
                        var length = ReadLength(info, ref position);
                        return new StringNode(Encoding.UTF8.GetString(_data, position, length));
                    }
                    case 0xA:
                    {
                        var count = ReadLength(info, ref position);
                        var array = new ArrayNode();
                        for (var i = 0; i < count; i++)
                        {
                            array.Add(ReadObject(ReadRef(position, i)));
                        }

                        return array;
                    }
                    case 0xD:
                    {
                        var count = ReadLength(info, ref position);
                        var dictionary = new DictionaryNode();
                        for (var i = 0; i < count; i++)
                        {
                            if (!(ReadObject(ReadRef(position, i)) is StringNode key))
                            {
                                throw new FormatException("A binary plist dict has a key that is no string.");
                            }

                            dictionary[key.Value] = ReadObject(ReadRef(position, count + i));
                        }

                        return dictionary;
                    }
                    // Only boolean, integer, real, string, array and dictionary objects are read,
                    // so other markers such as data (0x4) or date (0x3) throw here; PListNet
                    // itself reads those into data and date nodes.
                    default:
                        throw new NotSupportedException($"The binary plist object type 0x{marker:X2} is not supported.");
                }
            }

            /// <summary>
            /// Reads the element count after a marker and moves position to the first byte of the body.
            /// </summary>
            private int ReadLength(int info, ref int position)
            {
                position++;
                if (info != 0x0F)
                {
                    return info;
                }

                var size = 1 << (_data[position] & 0x0F);
                var length = (int)ReadUnsigned(_data, position + 1, size);
                position += 1 + size;
                return length;
            }

            private int ReadRef(int position, int index)
            {
                return (int)ReadUnsigned(_data, position + index * _refSize, _refSize);
            }
        }

        public static void Write(PNode rootNode, Stream stream)
        {
            var objects = new List<PNode>();
            Flatten(rootNode, objects);
            var refSize = SizeFor((ulong)objects.Count);
            var ids = new Dictionary<PNode, int>(ReferenceEqualityComparer.Instance);
            for (var i = 0; i < objects.Count; i++)
            {
                ids[objects[i]] = i;
            }

            var body = new MemoryStream();
            body.Write(Encoding.ASCII.GetBytes(Header));
            var offsets = new long[objects.Count];
            for (var i = 0; i < objects.Count; i++)
            {
                offsets[i] = body.Position;
                WriteObject(body, objects[i], ids, refSize);
            }

            var offsetTable = body.Position;
            var offsetSize = SizeFor((ulong)offsetTable);
            foreach (var offset in offsets)
            {
                WriteUnsigned(body, (ulong)offset, offsetSize);
            }

            var trailer = new byte[32];
            trailer[6] = (byte)offsetSize;
            trailer[7] = (byte)refSize;
            BinaryPrimitives.WriteUInt64BigEndian(trailer.AsSpan(8), (ulong)objects.Count);
            BinaryPrimitives.WriteUInt64BigEndian(trailer.AsSpan(16), 0);
            BinaryPrimitives.WriteUInt64BigEndian(trailer.AsSpan(24), (ulong)offsetTable);
            body.Write(trailer);
            body.Position = 0;
            body.CopyTo(stream);
        }

        private static void WriteObject(Stream body, PNode node, Dictionary<PNode, int> ids, int refSize)
        {
            switch (node)
            {
                case BooleanNode boolean:
                    body.WriteByte(boolean.Value ? (byte)0x09 : (byte)0x08);
                    break;
                case IntegerNode integer:
                    body.WriteByte(0x13);
                    WriteUnsigned(body, (ulong)integer.Value, 8);
                    break;
                case RealNode real:
                    body.WriteByte(0x23);
                    var bytes = new byte[8];
                    BinaryPrimitives.WriteDoubleBigEndian(bytes, real.Value);
                    body.Write(bytes);
                    break;
                case StringNode text:
                    var value = text.Value ?? string.Empty;
                    if (value.All(c => c < 0x80))
                    {
                        WriteMarker(body, 0x5, value.Length);
                        body.Write(Encoding.ASCII.GetBytes(value));
                    }
                    else
                    {
                        WriteMarker(body, 0x6, value.Length);
                        body.Write(Encoding.BigEndianUnicode.GetBytes(value));
                    }

                    break;
                case ArrayNode array:
                    WriteMarker(body, 0xA, array.Count);
                    foreach (var item in array)
                    {
                        WriteUnsigned(body, (ulong)ids[item], refSize);
                    }

                    break;
                case DictionaryNode dictionary:
                    WriteMarker(body, 0xD, dictionary.Count);
                    for (var i = 1; i <= dictionary.Count; i++)
                    {
                        WriteUnsigned(body, (ulong)(ids[node] + i), refSize);
                    }

                    foreach (var item in dictionary)
                    {
                        WriteUnsigned(body, (ulong)ids[item.Value], refSize);
                    }

                    break;
                // Only boolean, integer, real, string, array and dictionary nodes can be saved, so
                // data and date nodes throw here, whereas PListNet writes them into the binary
                // plist.
                default:
                    throw new NotSupportedException($"The plist node {node?.GetType().Name ?? "null"} cannot be saved.");
            }
        }

        private static void WriteMarker(Stream body, int type, int length)
        {
            if (length < 0x0F)
            {
                body.WriteByte((byte)((type << 4) | length));
                return;
            }

            body.WriteByte((byte)((type << 4) | 0x0F));
            var size = SizeFor((ulong)length);
            body.WriteByte((byte)(0x10 | (size == 1 ? 0 : size == 2 ? 1 : size == 4 ? 2 : 3)));
            WriteUnsigned(body, (ulong)length, size);
        }

        private static int SizeFor(ulong value)
        {
            return value <= byte.MaxValue ? 1 : value <= ushort.MaxValue ? 2 : value <= uint.MaxValue ? 4 : 8;
        }

        private static void WriteUnsigned(Stream body, ulong value, int size)
        {
            for (var i = size - 1; i >= 0; i--)
            {
                body.WriteByte((byte)(value >> (i * 8)));
            }
        }

        /// <summary>
        /// Lists every node once, the root first; a dictionary's keys are written as string objects
        /// that follow the dictionary itself.
        /// </summary>
        private static void Flatten(PNode node, List<PNode> objects)
        {
            objects.Add(node);
            switch (node)
            {
                case DictionaryNode dictionary:
                    foreach (var item in dictionary)
                    {
                        objects.Add(new StringNode(item.Key));
                    }

                    foreach (var item in dictionary)
                    {
                        Flatten(item.Value, objects);
                    }

                    break;
                case ArrayNode array:
                    foreach (var item in array)
                    {
                        Flatten(item, objects);
                    }

                    break;
            }
        }
    }
}
