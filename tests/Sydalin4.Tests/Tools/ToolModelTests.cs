using Common.Core.Models;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Sydalin4.Tests.Tools
{
    public class ToolModelTests
    {
        private static readonly ImageOrientationEnum[] Orientations =
        {
            ImageOrientationEnum.Horizontal, ImageOrientationEnum.FlipHorizontal,
            ImageOrientationEnum.Rotate180, ImageOrientationEnum.FlipVertical,
            ImageOrientationEnum.RotateRight, ImageOrientationEnum.FlipHorizontalRotateRight,
            ImageOrientationEnum.FlipHorizontalRotateLeft, ImageOrientationEnum.RotateLeft,
        };

        [Fact]
        public void Orientation_angle_written_through_a_flip_reads_back_as_the_same_angle()
        {
            // SetOrientationModel writes the slider angle with ApplyFlipRotateTransformAngle and
            // reads the core's angle back with InvertFlipRotateTransformAngle.
            foreach (var orientation in Orientations)
            {
                var info = new FlipRotateInfo(orientation);
                foreach (var angle in new[] { Math.PI / 6, -Math.PI / 3, Math.PI * 0.9, -Math.PI * 0.9 })
                {
                    var core = FlipRotateHelper.ApplyFlipRotateTransformAngle(angle, info);
                    Assert.InRange(core, -Math.PI - 1e-9, Math.PI + 1e-9);
                    var back = FlipRotateHelper.InvertFlipRotateTransformAngle(core, info);
                    Assert.True(Math.Abs(Math.IEEERemainder(back - angle, 2 * Math.PI)) < 1e-9,
                        $"{orientation}: {angle} -> {core} -> {back}");
                }
            }

            Assert.Equal(-Math.PI / 6, FlipRotateHelper.ApplyFlipRotateTransformAngle(Math.PI / 6, new FlipRotateInfo(ImageOrientationEnum.FlipHorizontal)));
            Assert.False(FlipRotateHelper.CheckForFlipRotate(null));
            Assert.False(FlipRotateHelper.CheckForFlipRotate(new FlipRotateInfo()));
            Assert.True(FlipRotateHelper.CheckForFlipRotate(new FlipRotateInfo(ImageOrientationEnum.RotateLeft)));
        }

        [Fact]
        public void Core_shift_is_mapped_to_the_slider_axis_and_side_the_flip_shows_it_on()
        {
            // SetOrientationModel and SunRaysModel pass a single core X or Y value through these;
            // quarter turns land it on the other slider.
            var cases = new (ImageOrientationEnum orientation, bool xGoesToY, double x, bool yGoesToX, double y)[]
            {
                (ImageOrientationEnum.Horizontal, false, 0.2, false, 0.7),
                (ImageOrientationEnum.FlipHorizontal, false, 0.8, false, 0.7),
                (ImageOrientationEnum.Rotate180, false, 0.8, false, 0.3),
                (ImageOrientationEnum.FlipVertical, false, 0.2, false, 0.3),
                (ImageOrientationEnum.RotateRight, true, 0.2, true, 0.7),
                (ImageOrientationEnum.FlipHorizontalRotateRight, true, 0.2, true, 0.3),
                (ImageOrientationEnum.FlipHorizontalRotateLeft, true, 0.8, true, 0.3),
                (ImageOrientationEnum.RotateLeft, true, 0.8, true, 0.7),
            };
            foreach (var c in cases)
            {
                var info = new FlipRotateInfo(c.orientation);
                double? setX = null, setY = null;
                FlipRotateHelper.InvertFlipRotateTransformX(0.2, info, v => setX = v, v => setY = v);
                Assert.Equal(c.x, (c.xGoesToY ? setY : setX).Value, 9);
                Assert.Null(c.xGoesToY ? setX : setY);

                setX = setY = null;
                FlipRotateHelper.InvertFlipRotateTransformY(0.7, info, v => setX = v, v => setY = v);
                Assert.Equal(c.y, (c.yGoesToX ? setX : setY).Value, 9);
                Assert.Null(c.yGoesToX ? setY : setX);
            }
        }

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
