/*
 * Renders the drawing into a premultiplied bitmap at 96 dpi and converts it to straight BGRA
 * bytes. Those bytes are copied into a native DIB, which becomes the colour bitmap of an ICONINFO.
 * CreateIconIndirect builds the cursor from it. The resulting handle is owned by a
 * SafeCursorHandle, which is passed to CursorInteropHelper.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Cursors.Native;
using Common.Cursors.Native.Types;
using Microsoft.Win32.SafeHandles;

namespace Common.Cursors.Management;

/// <summary>
/// Turns a drawing into a native 32-bit alpha cursor. The hotspot is given in drawing coordinates,
/// so a drawing centred on the origin with the default hotspot gets its hotspot in its centre.
/// </summary>
public static class CustomCursor
{
    public static Cursor CreateCursorFromDrawing(Drawing drawing, Point hotspot)
    {
        // An empty drawing still gives a 1x1 transparent cursor.
        var bounds = drawing.Bounds.IsEmpty ? new Rect(0, 0, 1, 1) : drawing.Bounds;
        // Ceiling keeps fractional edges inside the bitmap: bounds 45.25 units wide give a
        // 46-pixel bitmap.
        var width = Math.Max(1, (int)Math.Ceiling(bounds.Width));
        var height = Math.Max(1, (int)Math.Ceiling(bounds.Height));

        var visual = new DrawingVisual();
        using (var dc = visual.RenderOpen())
        {
            // Shifting by the bounds' origin puts the drawing's top-left corner at pixel (0,0).
            // For bounds (-16,-16,32,32), everything moves by +16.
            dc.PushTransform(new TranslateTransform(-bounds.X, -bounds.Y));
            dc.DrawDrawing(drawing);
        }

        // At 96 dpi, one device-independent unit is one pixel.
        var target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
        target.Render(visual);
        // Converting to Bgra32 undoes the premultiplication and gives straight alpha for the DIB.
        var bitmap = new FormatConvertedBitmap(target, PixelFormats.Bgra32, null, 0);
        var pixels = new byte[width * height * 4];
        bitmap.CopyPixels(pixels, width * 4, 0);

        // The hotspot moves by the same shift. Hotspot (0,0) with a bounds X of -16 becomes column
        // 16, and the result is then clamped into the bitmap.
        var xHotspot = (int)Math.Round(hotspot.X - bounds.X);
        var yHotspot = (int)Math.Round(hotspot.Y - bounds.Y);
        return CreateCursor(pixels, width, height, Math.Clamp(xHotspot, 0, width - 1), Math.Clamp(yHotspot, 0, height - 1));
    }

    private static Cursor CreateCursor(byte[] bgraPixels, int width, int height, int xHotspot, int yHotspot)
    {
        var bitmapInfo = new BITMAPINFO
        {
            bmiHeader = new BITMAPINFOHEADER
            {
                biSize = (uint)Marshal.SizeOf<BITMAPINFOHEADER>(),
                biWidth = width,
                biHeight = -height,
                biPlanes = 1,
                biBitCount = 32,
                biCompression = BitmapCompressionMode.BI_RGB,
            },
            bmiColors = new RGBQUAD[1],
        };

        var colorBitmap = NativeMethods.CreateDIBSection(IntPtr.Zero, ref bitmapInfo, NativeMethods.DIB_RGB_COLORS, out var bits, IntPtr.Zero, 0);
        var maskBitmap = NativeMethods.CreateBitmap(width, height, 1, 1, IntPtr.Zero);
        try
        {
            Marshal.Copy(bgraPixels, 0, bits, bgraPixels.Length);
            // fIcon set to false marks the result as a cursor, so the hotspot fields are used.
            var iconInfo = new ICONINFO
            {
                fIcon = false,
                xHotspot = xHotspot,
                yHotspot = yHotspot,
                hbmMask = maskBitmap,
                hbmColor = colorBitmap,
            };

            return CursorInteropHelper.Create(new SafeCursorHandle(NativeMethods.CreateIconIndirect(ref iconInfo)));
        }
        finally
        {
            // The cursor keeps its own copies of both bitmaps.
            NativeMethods.DeleteObject(colorBitmap);
            NativeMethods.DeleteObject(maskBitmap);
        }
    }

    private sealed class SafeCursorHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeCursorHandle(IntPtr handle) : base(true) => SetHandle(handle);

        /// <summary>
        /// Runs when the WPF cursor releases its handle, and destroys the native cursor.
        /// </summary>
        protected override bool ReleaseHandle() => NativeMethods.DestroyIcon(handle);
    }
}
