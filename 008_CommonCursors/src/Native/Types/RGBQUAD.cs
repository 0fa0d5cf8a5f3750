/*
 * Mirrors the Win32 RGBQUAD color entry; sequential layout keeps the blue, green, red, reserved
 * byte order.
 */
namespace Common.Cursors.Native.Types
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential)]
    public struct RGBQUAD
    {
        public byte rgbBlue;

        public byte rgbGreen;

        public byte rgbRed;

        public byte rgbReserved;
    }
}
