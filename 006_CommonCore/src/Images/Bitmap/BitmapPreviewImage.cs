using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.Images.Base;

namespace Common.Core.Images.Bitmap
{
    /// <summary>
    /// A preview held as a bitmap; the histogram generator is made from the same bitmap.
    /// </summary>
    public class BitmapPreviewImage : IPreviewImage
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

        public Task<bool> UpdateColorContextAsync()
        {
            return Task.FromResult(!IsDisposed);
        }

        public byte[] GetBytes()
        {
            if (IsDisposed)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                var encoder = new JpegBitmapEncoder();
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

            BitmapEncoder encoder = string.Equals(Path.GetExtension(path), ".png", System.StringComparison.OrdinalIgnoreCase)
                ? new PngBitmapEncoder()
                : new JpegBitmapEncoder();
            return Task.FromResult(Save(encoder, path));
        }

        public IHistogramGenerator GetHistogramGenerator()
        {
            return IsDisposed ? null : _histogramGeneratorFactory?.CreateHistogramGenerator(BitmapFrame.Create(_bitmap));
        }

        public void Dispose()
        {
            _bitmap = null;
        }

        private bool Save(BitmapEncoder encoder, string path)
        {
            encoder.Frames.Add(BitmapFrame.Create(_bitmap));
            using (var stream = File.Create(path))
            {
                encoder.Save(stream);
            }

            return true;
        }
    }
}
