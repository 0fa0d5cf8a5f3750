/*
 * Converts System.Drawing bitmaps and WPF bitmap sources into a WPF BitmapImage by round-tripping
 * them through a JPEG held in memory. The Drawing overload copies the pixels as 24-bit data into a
 * BitmapSource and then hands it to the BitmapSource overload, which encodes the JPEG and decodes
 * it again.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Point = System.Windows.Point;

namespace Common.Infrastructure.Extensions
{
    public static class ImageExtension
    {
        public static BitmapImage ToBitmapImage(this System.Drawing.Bitmap bitmap)
        {
            var bitmapData = bitmap.LockBits(
                new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            var bitmapSource = BitmapSource.Create(
                bitmapData.Width, bitmapData.Height,
                96, 96, System.Windows.Media.PixelFormats.Bgr24, null,
                bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);

            // Unlocking after Create is safe because Create copies the pixel buffer it reads from
            // Scan0.
            bitmap.UnlockBits(bitmapData);

            return ToBitmapImage(bitmapSource);
        }

        public static BitmapImage ToBitmapImage(this BitmapSource bitmapSource)
        {
            var jpegBitmapEncoder = new JpegBitmapEncoder();
            var stream = new MemoryStream();
            var bitmap = new BitmapImage();

            jpegBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            jpegBitmapEncoder.Save(stream);
            // Rewind so the BitmapImage reads the JPEG from its start, not from the end where Save
            // left off.
            stream.Position = 0;
            bitmap.BeginInit();
            bitmap.StreamSource = stream;
            bitmap.EndInit();

            return bitmap;
        }
    }
}
