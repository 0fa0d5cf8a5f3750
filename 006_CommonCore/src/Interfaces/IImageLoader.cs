/*
 * Declares image loading. LoadImage returns an IMiplImage, OpenImage returns a MiplImageLoadResult
 * for the same arguments, and CreateImageInfo builds an ImageInfo from an image that is already
 * loaded and its path.
 */
using Common.Core.DataModels;
using MiplWrapper;
using System.Drawing;
using System.Threading;

namespace Common.Core.Interfaces
{
    public interface IImageLoader
    {
        ImageInfo CreateImageInfo(IMiplImage image, string path, CancellationToken token);

        /// <summary>
        /// isPreview and isFastRawPreview default to false and loaderId to -1, so callers may pass
        /// only path, guid, size, token and the raw-develop flag.
        /// </summary>
        IMiplImage LoadImage(string path, string imageGuid, Size size, CancellationToken cancellationToken,
            bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1);

        MiplImageLoadResult OpenImage(string path, string imageGuid, Size size, CancellationToken cancellationToken,
            bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1);
    }
}
