/*
 * Declares the GDI and user32 entry points that CustomCursor uses to build a cursor from raw
 * pixels and then free the intermediate bitmaps.
 */
namespace Common.Cursors.Native
{
    using System;
    using System.Runtime.InteropServices;
    using Common.Cursors.Native.Types;

    internal static class NativeMethods
    {
        /// <summary>
        /// Tells CreateDIBSection that the colour table holds RGB values.
        /// </summary>
        public const uint DIB_RGB_COLORS = 0;

        /// <summary>
        /// SetLastError keeps the native error code readable through Marshal.GetLastWin32Error
        /// after a failed call.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateDIBSection(IntPtr hdc, [In] ref BITMAPINFO pbmi, uint usage, out IntPtr bits, IntPtr section, uint offset);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateBitmap(int width, int height, uint planes, uint bitCount, IntPtr bits);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr handle);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr CreateIconIndirect([In] ref ICONINFO iconInfo);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr handle);
    }
}
