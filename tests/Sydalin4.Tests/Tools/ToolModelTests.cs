using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Sydalin4.Tests.Tools
{
    public class ToolModelTests
    {
        [Fact]
        public void A_flip_then_a_quarter_turn_is_stored_as_the_orientation_the_image_then_shows()
        {
            // A horizontal flip then a clockwise turn takes (x, y) of a 6000x4000 image to
            // (6000 - x, y) and then to (4000 - y, 6000 - x): the transverse orientation.
            var info = new FlipRotateInfo();
            info.FlipImageHorizontal();
            info.RotateImageCW();
            Assert.Equal(ImageOrientationEnum.FlipHorizontalRotateRight, info.GetImageOrientation());

            // A vertical flip then a clockwise turn swaps the axes: the transposed orientation.
            var vertical = new FlipRotateInfo();
            vertical.FlipImageVertical();
            vertical.RotateImageCW();
            Assert.Equal(ImageOrientationEnum.FlipHorizontalRotateLeft, vertical.GetImageOrientation());

            var read = new FlipRotateInfo(ImageOrientationEnum.FlipHorizontalRotateRight);
            Assert.Equal(info.Angle, read.Angle);
            Assert.True(read.FlipHorizontal);
        }
    }
}
