/*
 * Thin adapter over the injected image reader. The OpenImage overloads supply a default id, an
 * empty guid and an optional cancellation check before delegating. The other methods forward
 * cancel requests or pull images and image data out of native objects.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using Unity;

namespace Common.Core.MiplModels
{
    public class ImageReaderWrapper : IImageReaderWrapper
    {
        private readonly IImageReader _imageReader;

        [InjectionConstructor]
        public ImageReaderWrapper(IImageReader imageReader)
        {
            _imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
        }

        /// <summary>
        /// The default id of -1 is passed to the reader unchanged.
        /// </summary>
        public IResult<MiplImageLoadResult> OpenImage(string fileName, ImageOpenFlagWrapper flag, long id = -1L)
        {
            return _imageReader.OpenImage(fileName, flag, id);
        }

        public IResult<MiplImageLoadResult> OpenImage(string fileName, Size requestedSize,
            ImageOpenFlagWrapper flag, long id = -1L)
        {
            // No guid is given in this overload, so an empty string is passed in its place.
            return _imageReader.OpenImage(fileName, requestedSize, flag, id, string.Empty);
        }

        public IResult<MiplImageLoadResult> OpenImage(string fileName, string imageGuid, Size requestedSize,
            ImageOpenFlagWrapper flag, CancellationToken token, long id = -1L)
        {
            // The token is checked only once, before the call, and is not passed to the reader
            // itself.
            token.ThrowIfCancellationRequested();
            return _imageReader.OpenImage(fileName, requestedSize, flag, id, imageGuid);
        }

        public IResult<MiplImageLoadResult> OpenImage(string fileName, Size requestedSize,
            ImageOpenFlagWrapper flag, CancellationToken token, long id = -1L)
        {
            return OpenImage(fileName, string.Empty, requestedSize, flag, token, id);
        }

        public void CancelImageLoad(long id)
        {
            _imageReader.CancelLoad(id);
        }

        public void CancellAllLoads()
        {
            _imageReader.CancelAllTasks();
        }

        public IResult<BitmapSource> GetOriginalImage(MiplImageData image, Rectangle imageRect, Size imageSize)
        {
            // A null image returns null rather than a result object.
            if (image == null)
            {
                return null;
            }
            return image.GetImage(imageSize);
        }

        public MiplImageData GetImageData(IMiplImage image)
        {
            // Returns null for a null image.
            return image?.GetImageData();
        }

        public IResult<BitmapSource> GetOriginalImage(IMiplImage image)
        {
            return image?.GetImage();
        }
    }
}
