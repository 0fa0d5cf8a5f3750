/*
 * Declares the reader layer over MiplWrapper: opening files into MiplImageLoadResult, extracting
 * MiplImageData, producing WPF BitmapSource images, and cancelling loads by id or all at once.
 * Open and bitmap results come wrapped in IResult, and every OpenImage overload takes an optional
 * long id that defaults to -1.
 */
using MiplWrapper;
using System.Drawing;
using System.Threading;
using System.Windows.Media.Imaging;

namespace Common.Core.Interfaces
{
    public interface IImageReaderWrapper
    {
        void CancelImageLoad(long id);

        void CancellAllLoads();

        MiplImageData GetImageData(IMiplImage image);

        /// <summary>
        /// This overload takes a rectangle and a size with the image data, while the overload below
        /// takes only an IMiplImage.
        /// </summary>
        IResult<BitmapSource> GetOriginalImage(MiplImageData image, Rectangle imageRect, Size imageSize);

        IResult<BitmapSource> GetOriginalImage(IMiplImage image);

        IResult<MiplImageLoadResult> OpenImage(string fileName, ImageOpenFlagWrapper flag, long id = -1);

        /// <summary>
        /// Each later overload adds one argument to the one before: a requested size, then a
        /// cancellation token, then an image guid string.
        /// </summary>
        IResult<MiplImageLoadResult> OpenImage(string fileName, Size requestedSize, ImageOpenFlagWrapper flag, long id = -1);

        IResult<MiplImageLoadResult> OpenImage(string fileName, Size requestedSize, ImageOpenFlagWrapper flag, CancellationToken token, long id = -1);

        IResult<MiplImageLoadResult> OpenImage(string fileName, string imageGuid, Size requestedSize, ImageOpenFlagWrapper flag, CancellationToken token, long id = -1);
    }
}
