/*
 * Preview image backed by one WPF bitmap that serves two preview interfaces: it hands out image
 * controls with different stretch modes, encodes to JPEG or PNG, crops and scales, and builds a
 * histogram generator from the bitmap. Dispose only drops the bitmap reference, after which every
 * member reports the disposed state: null controls and results, zero size and false saves. All
 * async methods run synchronously and return finished tasks.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Images.Base;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Images;

namespace Common.Core.Images.Bitmap
{
    /// <summary>
    /// A preview held as a bitmap; the histogram generator is made from the same bitmap, a part or a
    /// resized copy from the bitmap too.
    /// </summary>
    public class BitmapPreviewImage : Base.IPreviewImage, Infrastructure.Images.IPreviewImage
    {
        private readonly IHistogramGeneratorFactory _histogramGeneratorFactory;
        private BitmapSource _bitmap;

        public BitmapPreviewImage(BitmapSource bitmap, IHistogramGeneratorFactory histogramGeneratorFactory)
        {
            _bitmap = bitmap;
            _histogramGeneratorFactory = histogramGeneratorFactory;
        }

        public bool IsDisposed => _bitmap == null;

        public Base.IImageControl Image => IsDisposed ? null : new BitmapImageControl(_bitmap);

        /// <summary>
        /// The unqualified interface gets a Fill stretch, while the public Image keeps the
        /// control's default of Uniform.
        /// </summary>
        Infrastructure.Images.IImageControl IImage.Image => IsDisposed ? null : new BitmapImageControl(_bitmap, Stretch.Fill);

        public Infrastructure.Images.IImageControl UniformImage => IsDisposed ? null : new BitmapImageControl(_bitmap, Stretch.Uniform);

        public Infrastructure.Images.IImageControl UniformToFillImage => IsDisposed ? null : new BitmapImageControl(_bitmap, Stretch.UniformToFill);

        public double Width => _bitmap?.PixelWidth ?? 0;

        public double Height => _bitmap?.PixelHeight ?? 0;

        /// <summary>
        /// No colour work happens here; the task only reports whether the bitmap is still held.
        /// </summary>
        public Task<bool> UpdateColorContextAsync()
        {
            return Task.FromResult(!IsDisposed);
        }

        public byte[] GetBytes()
        {
            return GetBytes(false);
        }

        public byte[] GetBytes(bool usePngEncoder)
        {
            if (IsDisposed)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                // The parameterless GetBytes passes false, so its bytes are JPEG.
                BitmapEncoder encoder = usePngEncoder ? new PngBitmapEncoder() : new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(_bitmap));
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        public bool WriteToJpeg(string pathToFile, int quality)
        {
            if (IsDisposed)
            {
                return false;
            }

            var encoder = new JpegBitmapEncoder { QualityLevel = quality };
            return Save(encoder, pathToFile);
        }

        public Task<bool> SaveToFileAsync(string path)
        {
            return SaveToFileAsync(path, CancellationToken.None);
        }

        public Task<bool> SaveToFileAsync(string path, CancellationToken token)
        {
            if (IsDisposed || token.IsCancellationRequested)
            {
                return Task.FromResult(false);
            }

            // The extension alone picks the encoder, ignoring case: "a.PNG" gives PNG, while
            // "a.bmp" or "a.tif" gets JPEG data under that name.
            BitmapEncoder encoder = string.Equals(Path.GetExtension(path), ".png", System.StringComparison.OrdinalIgnoreCase)
                ? new PngBitmapEncoder()
                : new JpegBitmapEncoder();
            return Task.FromResult(Save(encoder, path));
        }

        public Base.IHistogramGenerator GetHistogramGenerator()
        {
            // A fresh frame of the bitmap goes to the factory; without a factory the generator is
            // null.
            return IsDisposed ? null : _histogramGeneratorFactory?.CreateHistogramGenerator(BitmapFrame.Create(_bitmap));
        }

        public Task<IImage> GetImagePartAsync(IntRect intRect, CancellationToken token = default)
        {
            if (IsDisposed || token.IsCancellationRequested)
            {
                return Task.FromResult<IImage>(null);
            }

            // The part is a new preview over the cropped region that keeps the same histogram
            // factory, so its histograms cover only that region.
            var part = new CroppedBitmap(_bitmap, new Int32Rect(intRect.X, intRect.Y, intRect.Width, intRect.Height));
            return Task.FromResult<IImage>(new BitmapPreviewImage(part, _histogramGeneratorFactory));
        }

        public BitmapFrame ResizeTo(IntSize size)
        {
            // Each scale is the target size over the current size: 800x600 to 400x300 gives 0.5
            // and 0.5; once disposed, Resize returns null before the scales are used.
            return Resize(size.Width / Width, size.Height / Height);
        }

        public BitmapFrame ResizePreservingAspectToFit(int size)
        {
            // The longer side sets one scale for both axes: 1200x800 with size 600 gives 0.5, so
            // the result is 600x400.
            var scale = size / System.Math.Max(Width, Height);
            return Resize(scale, scale);
        }

        public void Dispose()
        {
            _bitmap = null;
        }

        private BitmapFrame Resize(double scaleX, double scaleY)
        {
            return IsDisposed ? null : BitmapFrame.Create(new TransformedBitmap(_bitmap, new ScaleTransform(scaleX, scaleY)));
        }

        private bool Save(BitmapEncoder encoder, string path)
        {
            // Returns true whenever encoding finishes; write and encode errors are thrown rather
            // than turned into false, and File.Create overwrites an existing file.
            encoder.Frames.Add(BitmapFrame.Create(_bitmap));
            using (var stream = File.Create(path))
            {
                encoder.Save(stream);
            }

            return true;
        }
    }
}
