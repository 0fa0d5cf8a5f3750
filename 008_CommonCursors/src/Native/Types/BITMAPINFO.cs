/*
 * Mirrors the Win32 BITMAPINFO layout for interop: a header followed by a color table marshaled
 * inline as exactly one RGBQUAD.
 */
namespace Common.Cursors.Native.Types
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct BITMAPINFO
    {
        public BITMAPINFOHEADER bmiHeader;

        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 1)]
        public RGBQUAD[] bmiColors;
    }
}
