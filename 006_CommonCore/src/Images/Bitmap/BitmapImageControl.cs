/*
 * Thin control over a WPF bitmap: its size is the bitmap's pixel size, a copy shares the same
 * bitmap, and it can write that bitmap out as a JPEG file.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Images;

namespace Common.Core.Images.Bitmap
{
    /// <summary>
    /// An image control over a bitmap: the size is the bitmap's pixel size.
    /// </summary>
    public class BitmapImageControl : IImageControl, Base.IImageControl
    {
        public BitmapImageControl(BitmapSource source, Stretch stretch = Stretch.Uniform)
        {
            Source = source;
            Stretch = stretch;
        }

        public BitmapSource Source { get; set; }

        public Stretch Stretch { get; }

        /// <summary>
        /// Without a source, both sizes read 0.
        /// </summary>
        public double Height => Source?.PixelHeight ?? 0;

        public double Width => Source?.PixelWidth ?? 0;

        public IImageControl Copy => new BitmapImageControl(Source, Stretch);

        /// <summary>
        /// Runs synchronously and returns a finished task; it gives false only when no source is
        /// set, write or encode errors are thrown, and File.Create overwrites an existing file.
        /// </summary>
        public Task<bool> SaveToJpgAsync(string filePath)
        {
            if (Source == null)
            {
                return Task.FromResult(false);
            }

            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(Source));
            using (var stream = File.Create(filePath))
            {
                encoder.Save(stream);
            }

            return Task.FromResult(true);
        }
    }
}
