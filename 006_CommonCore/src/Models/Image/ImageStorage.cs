using System.Drawing;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// What a document knows about its image: the loaded image info, its view state, crop and
    /// orientation. The current size is the crop's size, or the loaded size without a crop, turned
    /// by the orientation.
    /// </summary>
    public class ImageStorage : IImageStorage
    {
        public ICropAdjustment CropAdjustment { get; set; }
        public IImageState ImageState { get; set; }
        public ImageInfo ImageInfo { get; set; }
        public FlipRotateInfo FlipRotateInfo { get; set; } = new FlipRotateInfo();

        /// <summary>
        /// The info of the layer's own image, read from its cached file.
        /// </summary>
        public ImageInfo GetImageInfo(ILayer layer, CancellationToken token)
        {
            return new ImageInfoModel().GetImageInfo(layer.ImageSource, layer.CacheNameImageFile, token);
        }

        public void SetImageInfo(ImageInfo imageInfo)
        {
            ImageInfo = imageInfo;
        }

        public void SetImageSize(Size imageSize)
        {
            ImageInfo.ImageSize = imageSize;
            UpdateImageSize();
        }

        public void UpdateImageSize(FlipRotateInfo flipRotateInfo = null)
        {
            if (flipRotateInfo != null)
            {
                FlipRotateInfo = flipRotateInfo;
            }

            var size = CropAdjustment?.CropSize ?? ImageInfo.ImageSize;
            var isTurned = FlipRotateInfo.Angle == RotationAngle.Rotate90 || FlipRotateInfo.Angle == RotationAngle.Rotate270;
            ImageInfo.CurrentImageSize = isTurned ? new Size(size.Height, size.Width) : size;
        }
    }
}
