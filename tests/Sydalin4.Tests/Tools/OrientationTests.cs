using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Sydalin4.Tests.Tools
{
    public class OrientationTests
    {
        /// <summary>
        /// The crop tool folds a 2:3 ratio into the image's shape after its flips and turns, taking
        /// the shape as swapped when the orientation is changed.
        /// </summary>
        [Fact]
        public void Only_a_quarter_turn_alone_or_with_a_flip_changes_the_orientation()
        {
            var cases = new[]
            {
                (ImageOrientationEnum.Horizontal, false), (ImageOrientationEnum.FlipHorizontal, false),
                (ImageOrientationEnum.Rotate180, false), (ImageOrientationEnum.FlipVertical, false),
                (ImageOrientationEnum.FlipHorizontalRotateLeft, true), (ImageOrientationEnum.RotateRight, true),
                (ImageOrientationEnum.FlipHorizontalRotateRight, true), (ImageOrientationEnum.RotateLeft, true),
            };
            foreach (var (orientation, swapped) in cases)
            {
                Assert.Equal(swapped, new FlipRotateInfo(orientation).IsOrientationChanged());
            }
        }
    }
}
