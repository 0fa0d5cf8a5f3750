using System.Drawing;
using Common.Infrastructure.Models.FlipRotate;
using Cropping;
using Cropping.Enums;
using MiplWrapper;

namespace Sydalin4.Tests.Tools
{
    public class CropFrameTests
    {
        /// <summary>
        /// The crop surface's frame, called as the crop view model calls its surface. (The view
        /// model holds WPF values, and applying the crop renders the image, so the path here stops
        /// at the frame the surface reports back.)
        /// </summary>
        [Fact]
        public void The_frame_is_the_whole_image_until_a_ratio_takes_its_largest_centred_frame()
        {
            var cases = new[]
            {
                (Image: new Size(6000, 4000), Ratio: CropRatioEnum.RatioPortrait_2_3, Frame: new Size(2667, 4000),
                    Location: new Point(1667, 0), Width: 2000, Resized: new Size(2000, 3000)),
                (Image: new Size(4000, 6000), Ratio: CropRatioEnum.RatioLanscape_2_3, Frame: new Size(4000, 2667),
                    Location: new Point(0, 1667), Width: 3000, Resized: new Size(3000, 2000)),
            };
            foreach (var c in cases)
            {
                var frame = new CropFrame();
                var reports = 0;
                frame.Changed += () => reports++;
                var centre = new Point(c.Image.Width / 2, c.Image.Height / 2);

                frame.SetImageSize(c.Image);
                Assert.Equal((c.Image, Point.Empty, centre), (frame.Size, frame.Location, frame.Center));

                frame.SetCropRatio(c.Ratio, double.NaN, double.NaN);
                Assert.Equal((c.Frame, c.Location, centre), (frame.Size, frame.Location, frame.Center));

                // The ratio is kept when a side is set.
                frame.SetCropPixelWidth(c.Width);
                Assert.Equal((c.Resized, centre), (frame.Size, frame.Center));

                frame.SetImageAngle(5);
                frame.SetImageData(c.Image, new Size(1000, 800), 3, new Point(700, 500));
                Assert.Equal((new Size(1000, 800), new Point(200, 100), 3.0), (frame.Size, frame.Location, frame.Angle));

                frame.ResetImageData();
                Assert.Equal((c.Image, Point.Empty, 0.0), (frame.Size, frame.Location, frame.Angle));
                Assert.Equal(6, reports);
            }
        }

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
