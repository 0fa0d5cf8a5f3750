using System.Drawing;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Sydalin4.Tests.Tools
{
    public class CropFrameTests
    {
        /// <summary>
        /// The crop tool folds a 2:3 ratio into the image's shape after its flips and turns, taking
        /// the shape as swapped when the orientation is changed.
        /// </summary>
        [Fact]
        public void Only_a_quarter_turn_alone_or_with_a_flip_changes_the_orientation()
        {
            var image = new Size(6000, 4000);
            foreach (var orientation in new[] { ImageOrientationEnum.Horizontal, ImageOrientationEnum.FlipHorizontal,
                         ImageOrientationEnum.Rotate180, ImageOrientationEnum.FlipVertical, ImageOrientationEnum.FlipHorizontalRotateLeft,
                         ImageOrientationEnum.RotateRight, ImageOrientationEnum.FlipHorizontalRotateRight, ImageOrientationEnum.RotateLeft })
            {
                var swapped = MiplFlipRotateHelper.GetFlipRotateSize(image, orientation) != image;
                Assert.Equal(swapped, new FlipRotateInfo(orientation).IsOrientationChanged());
            }
        }
    }
}
