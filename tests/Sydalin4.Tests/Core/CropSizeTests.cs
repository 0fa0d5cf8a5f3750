using System.Drawing;
using Common.Core.DataModels;
using Common.Core.Managers;
using Common.Core.Models.Image;

namespace Sydalin4.Tests.Core
{
    public class CropSizeTests
    {
        /// <summary>
        /// A crop set on a document's storage as <see cref="CropManager.CropImage"/> sets it, before
        /// its renders (their settings are WPF types), then the image turned by the flip and rotate
        /// manager the open step gives the document.
        /// </summary>
        [Fact]
        public void A_crop_gives_the_image_the_crop_size_turned_with_the_image()
        {
            var storage = new ImageStorage();
            var turns = new FlipRotateImageManager(storage, null);
            storage.SetImageInfo(new ImageInfo { ImageSize = new Size(6000, 4000) });

            storage.CropAdjustment = new CropAdjustment { CropSize = new Size(2667, 4000), CropLocation = new Point(1667, 0) };
            storage.UpdateImageSize(null);
            Assert.Equal(new Size(2667, 4000), storage.ImageInfo.CurrentImageSize);

            turns.RotateCW();
            turns.UpdateImageSize();
            Assert.Equal(new Size(4000, 2667), storage.ImageInfo.CurrentImageSize);
        }
    }
}
