/*
 * Stores a 24-bit colour value as three separate red, green and blue bytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace Common.Infrastructure.Modes.Types
{
    [SuppressMessage("ReSharper", "MemberCanBeInternal")]
    public struct Int24
    {
        private byte _red, _green, _blue;
        /// <summary>
        /// Splits the value so that 0x123456 gives red 0x12, green 0x34 and blue 0x56. In an
        /// unchecked context, the byte casts drop any bits above the 24th.
        /// </summary>
        public Int24(uint value)
        {
            _red = (byte)(value >> 16);
            _green = (byte)(value >> 8);
            _blue = (byte)(value & 0xff);
        }
        public Int24(byte r, byte g, byte b)
        {
            _red = r;
            _green = g;
            _blue = b;
        }
        public byte Red => _red;
        public byte Green => _green;
        public byte Blue => _blue;
    }

}
