/*
 * Immutable bundle of a rotation angle and two flip flags, set only by the constructor.
 * GetImageOrientation passes all three to FlipRotateInfo.GetImageOrientation to get an
 * ImageOrientationEnum. A default instance has both flags false.
 */
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Infrastructure.DataModels
{
    public struct FlipRotateInfoDiff
    {
        public RotationAngle Angle { get; private set; }
        public bool FlipVertical { get; private set; }
        public bool FlipHorizontal { get; private set; }

        public FlipRotateInfoDiff(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            Angle = angle;
            FlipVertical = flipVertical;
            FlipHorizontal = flipHorizontal;
        }

        public ImageOrientationEnum GetImageOrientation()
        {
            return FlipRotateInfo.GetImageOrientation(Angle, FlipVertical, FlipHorizontal);
        }
    }
}
