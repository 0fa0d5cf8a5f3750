/*
 * Mirrors the native bitmap header field by field for use with P/Invoke.
 */
namespace Common.Cursors.Native.Types
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// https://docs.microsoft.com/en-us/windows/win32/api/wingdi/ns-wingdi-bitmapinfoheader
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BITMAPINFOHEADER
    {
        /// <summary>
        /// Sequential layout keeps this field first and every field in native order; callers set it
        /// to Marshal.SizeOf of this struct.
        /// </summary>
        public uint biSize;

        public int biWidth;

        /// <summary>
        /// A negative height gives a top-down bitmap.
        /// </summary>
        public int biHeight;

        public ushort biPlanes;

        public ushort biBitCount;

        public BitmapCompressionMode biCompression;

        /// <summary>
        /// Zero is allowed here for BI_RGB bitmaps, and CustomCursor leaves it at zero.
        /// </summary>
        public uint biSizeImage;

        public int biXPelsPerMeter;

        public int biYPelsPerMeter;

        public uint biClrUsed;

        public uint biClrImportant;
    }
}
