using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Common.Core.Storages
{
    /// <summary>
    /// Camera profile (.dcp) helpers: names are compared in a canonized form, and a profile can be
    /// taken out of a DNG file, whose first IFD carries the same profile tags a .dcp file holds.
    /// </summary>
    public static class DCPHelper
    {
        private static readonly byte[] DcpHeader = { (byte)'I', (byte)'I', (byte)'R', (byte)'C', 8, 0, 0, 0 };

        /// <summary>
        /// DNG tags that make up a camera profile (UniqueCameraModel, CalibrationIlluminant1/2,
        /// ColorMatrix1/2, ProfileCalibrationSignature, ProfileName, hue/sat maps, tone curve, embed
        /// policy, copyright, forward matrices, look tables, encodings, baseline exposure offset and
        /// default black render).
        /// </summary>
        private static readonly HashSet<ushort> ProfileTags = new HashSet<ushort>
        {
            0xC614, 0xC65A, 0xC65B, 0xC621, 0xC622, 0xC6F4, 0xC6F8, 0xC6F9, 0xC6FA, 0xC6FB, 0xC6FC,
            0xC6FD, 0xC6FE, 0xC714, 0xC715, 0xC725, 0xC726, 0xC7A3, 0xC7A4, 0xC7A5, 0xC7A6
        };

        private const ushort ColorMatrix1Tag = 0xC621;

        /// <summary>
        /// Lower case letters, digits and dots only, e.g. "Canon EOS 5D Adobe Standard.dcp" gives
        /// "canoneos5dadobestandard.dcp".
        /// </summary>
        public static string GetCanonizedDcpName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            return new string(name.Where(c => char.IsLetterOrDigit(c) || c == '.').Select(char.ToLowerInvariant).ToArray());
        }

        /// <summary>
        /// The canonized names under which profiles of the camera may be stored: the name itself.
        /// </summary>
        public static IEnumerable<string> GetDcpSynonymsForName(string canonizedName)
        {
            return new List<string> { canonizedName };
        }

        /// <summary>
        /// Writes the profile tags of the DNG's first IFD as a .dcp file. False when the file is not
        /// a TIFF-based DNG or holds no colour matrix.
        /// </summary>
        public static bool GetExtractedDcpProfileFromDng(string dngPath, string dcpPath)
        {
            try
            {
                var data = File.ReadAllBytes(dngPath);
                if (data.Length < 8 || data[0] != data[1] || (data[0] != (byte)'I' && data[0] != (byte)'M'))
                {
                    return false;
                }

                var bigEndian = data[0] == (byte)'M';
                var ifdOffset = (int)ReadUInt32(data, 4, bigEndian);
                var count = ReadUInt16(data, ifdOffset, bigEndian);
                var entries = new List<(ushort Tag, ushort Type, uint Count, byte[] Value)>();
                for (var i = 0; i < count; i++)
                {
                    var entryOffset = ifdOffset + 2 + i * 12;
                    var tag = ReadUInt16(data, entryOffset, bigEndian);
                    if (!ProfileTags.Contains(tag))
                    {
                        continue;
                    }

                    var type = ReadUInt16(data, entryOffset + 2, bigEndian);
                    var valueCount = ReadUInt32(data, entryOffset + 4, bigEndian);
                    var size = GetTypeSize(type) * (int)valueCount;
                    var valueOffset = size <= 4 ? entryOffset + 8 : (int)ReadUInt32(data, entryOffset + 8, bigEndian);
                    var value = new byte[size];
                    Array.Copy(data, valueOffset, value, 0, size);
                    if (bigEndian)
                    {
                        SwapToLittleEndian(value, GetSwapUnit(type));
                    }

                    entries.Add((tag, type, valueCount, value));
                }

                if (entries.All(x => x.Tag != ColorMatrix1Tag))
                {
                    return false;
                }

                File.WriteAllBytes(dcpPath, WriteDcp(entries.OrderBy(x => x.Tag).ToList()));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static byte[] WriteDcp(List<(ushort Tag, ushort Type, uint Count, byte[] Value)> entries)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.ASCII))
            {
                writer.Write(DcpHeader);
                var dataOffset = 8 + 2 + entries.Count * 12 + 4;
                var extraData = new MemoryStream();
                writer.Write((ushort)entries.Count);
                foreach (var entry in entries)
                {
                    writer.Write(entry.Tag);
                    writer.Write(entry.Type);
                    writer.Write(entry.Count);
                    if (entry.Value.Length <= 4)
                    {
                        var inline = new byte[4];
                        Array.Copy(entry.Value, inline, entry.Value.Length);
                        writer.Write(inline);
                    }
                    else
                    {
                        writer.Write((uint)(dataOffset + extraData.Length));
                        extraData.Write(entry.Value, 0, entry.Value.Length);
                        if (extraData.Length % 2 == 1)
                        {
                            extraData.WriteByte(0);
                        }
                    }
                }

                writer.Write(0u);
                writer.Write(extraData.ToArray());
                return stream.ToArray();
            }
        }

        private static int GetTypeSize(ushort type)
        {
            switch (type)
            {
                case 3:
                case 8:
                    return 2;
                case 4:
                case 9:
                case 11:
                    return 4;
                case 5:
                case 10:
                case 12:
                    return 8;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Rationals are two 4-byte numbers, so they are swapped in halves.
        /// </summary>
        private static int GetSwapUnit(ushort type)
        {
            return type == 5 || type == 10 ? 4 : GetTypeSize(type);
        }

        private static void SwapToLittleEndian(byte[] value, int unit)
        {
            for (var i = 0; unit > 1 && i + unit <= value.Length; i += unit)
            {
                Array.Reverse(value, i, unit);
            }
        }

        private static ushort ReadUInt16(byte[] data, int offset, bool bigEndian)
        {
            return bigEndian ? (ushort)(data[offset] << 8 | data[offset + 1]) : BitConverter.ToUInt16(data, offset);
        }

        private static uint ReadUInt32(byte[] data, int offset, bool bigEndian)
        {
            return bigEndian
                ? (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3])
                : BitConverter.ToUInt32(data, offset);
        }
    }
}
