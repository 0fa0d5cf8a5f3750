using System.Diagnostics.CodeAnalysis;

namespace Common.Infrastructure.Modes.Types
{
    [SuppressMessage("ReSharper", "MemberCanBeInternal")]
    public struct Int24
    {
        private byte _b0, _b1, _b2;
        /// <summary>
        /// Only the low 24 bits are kept and the top byte is dropped, so 0x12345678 gives red 0x34,
        /// green 0x56, blue 0x78.
        /// </summary>
        public Int24(uint value)
        {
            // Red comes from bits 16 to 23, green from 8 to 15 and blue from 0 to 7.
            _b0 = (byte)(value >> 16);
            _b1 = (byte)(value >> 8);
            _b2 = (byte)(value & 0xff);
        }
        public Int24(byte r, byte g, byte b)
        {
            _b0 = r;
            _b1 = g;
            _b2 = b;
        }
        public byte Red => _b0;
        public byte Green => _b1;
        public byte Blue => _b2;
    }

}
