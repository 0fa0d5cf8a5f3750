/*
 * Makes a preview by wrapping a frame in a BitmapPreviewImage that shares the histogram factory.
 * The byte and image-info overloads decode first and pass the frame on, and a null input gives a
 * null preview.
 */
using System.IO;
using System.Windows.Media.Imaging;
using Common.Core.Images.Base;
using Common.Core.Images.Bitmap;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Images
{
    /// <summary>
    /// Makes bitmap previews from a decoded frame or from encoded bytes.
    /// </summary>
    public class PreviewImageFactory : IPreviewImageFactory
    {
        private readonly IHistogramGeneratorFactory _histogramGeneratorFactory;

        public PreviewImageFactory(IHistogramGeneratorFactory histogramGeneratorFactory)
        {
            _histogramGeneratorFactory = histogramGeneratorFactory;
        }

        public IPreviewImage CreatePreview(BitmapFrame preview)
        {
            return preview == null ? null : new BitmapPreviewImage(preview, _histogramGeneratorFactory);
        }

        public IPreviewImage CreatePreview(byte[] stream, BitmapCacheOption bitmapCacheOption)
        {
            if (stream == null)
            {
                return null;
            }

            // The image-info overload passes OnLoad, which reads all pixels before the memory
            // stream is disposed at the end of this block.
            using (var memoryStream = new MemoryStream(stream))
            {
                var frame = BitmapFrame.Create(memoryStream, BitmapCreateOptions.None, bitmapCacheOption);
                return CreatePreview(frame);
            }
        }

        public Infrastructure.Images.IPreviewImage CreatePreview(ICommonImageInfo imageInfo)
        {
            return imageInfo == null ? null : (BitmapPreviewImage)CreatePreview(imageInfo.GetBytes(), BitmapCacheOption.OnLoad);
        }
    }
}
