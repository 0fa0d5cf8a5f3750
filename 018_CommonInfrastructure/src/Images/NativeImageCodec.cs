using System.IO;
using System.Windows.Media.Imaging;

namespace Common.Infrastructure.Images
{
    /// <summary>
    /// Encodes bitmaps to image bytes in memory.
    /// </summary>
    public static class NativeImageCodec
    {
        public static BitmapFrame CreateBitmapFrame(BitmapSource bitmap)
        {
            return BitmapFrame.Create(bitmap);
        }

        /// <summary>
        /// PNG when <paramref name="isPng"/> is set, else JPEG at <paramref name="quality"/> (1-100).
        /// The stream is left at its end.
        /// </summary>
        public static MemoryStream SaveImageToStream(BitmapFrame frame, bool isPng, int quality)
        {
            BitmapEncoder encoder = isPng
                ? new PngBitmapEncoder()
                : new JpegBitmapEncoder { QualityLevel = quality };
            encoder.Frames.Add(frame);

            var stream = new MemoryStream();
            encoder.Save(stream);
            return stream;
        }
    }
}
