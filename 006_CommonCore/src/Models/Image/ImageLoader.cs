/*
 * Opens images through an image reader, picking reader open flags from three booleans, and builds
 * image info with a color depth taken from EXIF data. OpenImage passes the reader's full result,
 * error code included, while LoadImage collapses it to an image or null. CreateImageOpenFlags is
 * static, so callers can build the same flags without an instance.
 */
using Common.Core.DataModels;
using Common.Core.Exceptions;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using System.Drawing;
using System.Threading;
using Unity;

namespace Common.Core.Models.Image
{
    public class ImageLoader : IImageLoader
    {
        private readonly IImageReaderWrapper _imageReader;
        private readonly IPreviewLoader _previewLoader;
        private readonly IExifLoader _exifLoader;

        /// <summary>
        /// Stays -1 unless the four-argument constructor sets it; OpenImage uses its own loaderId
        /// parameter, not this property.
        /// </summary>
        public long LoaderId { get; }

        [InjectionConstructor]
        public ImageLoader(IImageReaderWrapper imageReader, IPreviewLoader previewLoader, IExifLoader exifLoader)
        {
            _imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
            _previewLoader = previewLoader.OrThrowIfNull(nameof(previewLoader));
            _exifLoader = exifLoader.OrThrowIfNull(nameof(exifLoader));

            LoaderId = -1;
        }

        public ImageLoader(IImageReaderWrapper imageReader, IPreviewLoader previewLoader, IExifLoader exifLoader,
            long loaderId) : this(imageReader, previewLoader, exifLoader)
        {
            // Runs after the chained constructor has set -1, so the given id replaces it.
            LoaderId = loaderId;
        }

        public IMiplImage LoadImage(string path, string imageGuid, Size size, CancellationToken cancellationToken, bool isRawDevelopApply,
                                                                    bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1)
        {
            MiplImageLoadResult result = OpenImage(path, imageGuid, size, cancellationToken, isRawDevelopApply, isPreview, isFastRawPreview, loaderId);
            // Any code other than IR_OK gives null and the code is dropped; callers that need the
            // reason should use OpenImage.
            if (result.LoadResult != MiplReaderErrorCode.IR_OK)
            {
                return null;
            }

            return result.Image;
        }

        public MiplImageLoadResult OpenImage(string path, string imageGuid, Size size, CancellationToken cancellationToken, bool isRawDevelopApply,
                                                        bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1)
        {
            ImageOpenFlagWrapper imageOpenFlag = CreateImageOpenFlags(isRawDevelopApply, isPreview, isFastRawPreview);

            // The loaderId argument is forwarded as given and is not defaulted to the LoaderId
            // property.
            MiplImageLoadResult result = _imageReader.OpenImage(path, imageGuid, size, imageOpenFlag, cancellationToken, loaderId).GetData();
            return result;
        }

        public ImageInfo CreateImageInfo(IMiplImage image, string path, CancellationToken token)
        {
            var imageInfoModel = new ImageInfoModel();
            ImageInfo imageInfo = imageInfoModel.GetImageInfo(image, path, token);
            // Assigned after GetImageInfo returns, so the EXIF color depth replaces whatever
            // ImageInfoModel put there.
            imageInfo.ColorDepth = _exifLoader.GetColorDepth(path);
            return imageInfo;
        }

        private Size GetSizeToFitImageToRequestedSize(string imagePath, Size requestedSize)
        {
            Size origialSize = _exifLoader.GetImageSize(imagePath);
            // Portrait and square images keep the requested height, and landscape images keep the
            // requested width; for example, 3000x4000 with a request of 800x600 gives (-1, 600).
            return origialSize.Width <= origialSize.Height
                    ? new Size(-1, requestedSize.Height)
                    : new Size(requestedSize.Width, -1);
        }

        public static ImageOpenFlagWrapper CreateImageOpenFlags(bool isRawDevelopApply, bool isPreview, bool isFastRawPreview)
        {
            ImageOpenFlagWrapper imageOpenFlag = ImageOpenFlagWrapper.CVIMAGE_POST_CONVERTER_DOWNSIZING
                | ImageOpenFlagWrapper.CVIMAGE_POST_CONVERTER_ORIENTATION
                | ImageOpenFlagWrapper.CVIMAGE_POST_CONVERTER_COLORCURVE
                | ImageOpenFlagWrapper.CVIMAGE_POST_CONVERTER_COLORSPACE;

            if (isPreview)
            {
                // Plain assignment, so preview drops all four post-converter flags; raw and
                // fast-preview flags are still ORed on below.
                imageOpenFlag = ImageOpenFlagWrapper.CVIMAGE_OPEN_PREVIEW;
            }

            if (isRawDevelopApply)
            {
                // For example, isPreview and isRawDevelopApply both true give CVIMAGE_OPEN_PREVIEW
                // | CVIMAGE_OPEN_APPLY_RAW.
                imageOpenFlag |= ImageOpenFlagWrapper.CVIMAGE_OPEN_APPLY_RAW;
            }

            if (isFastRawPreview)
            {
                imageOpenFlag |= ImageOpenFlagWrapper.CVIMAGE_OPEN_RAW_FAST_PREVIEW;
            }

            return imageOpenFlag;
        }
    }
}
