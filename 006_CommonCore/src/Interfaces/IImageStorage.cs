/*
 * Declares per-document image storage. Crop adjustment, view state, image info and flip and rotate
 * info are settable properties, beside methods that get image info for a layer and set or update
 * the image size.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Models.FlipRotate;
using System.Drawing;

namespace Common.Core.Interfaces
{
    public interface IImageStorage
    {
        ICropAdjustment CropAdjustment { get; set; }
        IImageState ImageState { get; set; }
        ImageInfo ImageInfo { get; set; }
        FlipRotateInfo FlipRotateInfo { get; set; }

        ImageInfo GetImageInfo(ILayer layer, System.Threading.CancellationToken token);
        void SetImageInfo(ImageInfo imageInfo);
        void SetImageSize(Size imageSize);
        /// <summary>
        /// flipRotateInfo is optional and defaults to null.
        /// </summary>
        void UpdateImageSize(FlipRotateInfo flipRotateInfo = null);
    }
}
