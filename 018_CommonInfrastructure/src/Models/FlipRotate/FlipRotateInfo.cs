/*
 * Keeps an image's orientation as a quarter-turn angle plus two flip flags, and maps each
 * combination to one of eight ImageOrientationEnum values. The rotate and flip methods change
 * these values in place and overwrite FlipRotateDiff with the single step just taken. State
 * recomputes the whole orientation on every read. Because different combinations can mean the same
 * orientation, the static mapper first folds a vertical flip into a half turn plus a horizontal
 * flip.
 */
using Common.Infrastructure.Enums.FlipRotate;
using MiplWrapper;

namespace Common.Infrastructure.Models.FlipRotate
{
    /// <summary>
    /// The rotation and flips applied to an image: the image is first rotated clockwise by Angle,
    /// then flipped. FlipRotateDiff is the orientation change made by the last operation alone.
    /// </summary>
    public class FlipRotateInfo
    {
        /// <summary>
        /// The angle stays Rotate0 here, so the recorded diff is just the flip; for example, (true,
        /// false) gives FlipHorizontal.
        /// </summary>
        public FlipRotateInfo(bool isHorizontalFlip = false, bool isVerticalFlip = false)
        {
            FlipHorizontal = isHorizontalFlip;
            FlipVertical = isVerticalFlip;
            FlipRotateDiff = GetImageOrientation();
        }

        public FlipRotateInfo(RotationAngle angle)
        {
            Angle = angle;
            FlipRotateDiff = GetImageOrientation();
        }

        /// <summary>
        /// The flags come vertical first, then horizontal, which is the reverse of the flags-only
        /// constructor, so swapped arguments give the mirrored orientation.
        /// </summary>
        public FlipRotateInfo(RotationAngle angle, bool isVerticalFlip, bool isHorizontalFlip)
        {
            Angle = angle;
            FlipVertical = isVerticalFlip;
            FlipHorizontal = isHorizontalFlip;
            FlipRotateDiff = GetImageOrientation();
        }

        public FlipRotateInfo(ImageOrientationEnum orientation)
        {
            SetFlipRotateInfo(orientation);
        }

        public RotationAngle Angle { get; private set; }

        public bool FlipVertical { get; private set; }

        public bool FlipHorizontal { get; private set; }

        public ImageOrientationEnum FlipRotateDiff { get; private set; } = ImageOrientationEnum.Horizontal;

        public ImageOrientationEnum State => GetImageOrientation();

        public ImageOrientationEnum GetImageOrientation()
        {
            return GetImageOrientation(Angle, FlipVertical, FlipHorizontal);
        }

        /// <summary>
        /// True when width and height swap: a quarter turn, alone or with a flip (transpose,
        /// transverse). Flips alone and a half turn keep the sides.
        /// </summary>
        public bool IsOrientationChanged()
        {
            // The result depends on the enum declaring the side-swapping values from
            // FlipHorizontalRotateLeft onward; reordering the enum would change it.
            return GetImageOrientation() >= ImageOrientationEnum.FlipHorizontalRotateLeft;
        }

        /// <summary>
        /// A vertical flip equals a horizontal flip after a half turn, and both flips together
        /// equal a half turn alone.
        /// </summary>
        public static ImageOrientationEnum GetImageOrientation(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            // The angle's number is read as clockwise quarter turns, 0 to 3, the range Rotate
            // keeps it in.
            var quarterTurns = (int)angle;
            if (flipVertical)
            {
                // For example, Rotate90 with only a vertical flip becomes 3 quarter turns with a
                // horizontal flip, which maps to FlipHorizontalRotateRight.
                quarterTurns += 2;
                flipHorizontal = !flipHorizontal;
            }

            // The added half turn can push the count to 5, hence the modulo; for example,
            // Rotate270 with both flips gives 5 % 4 = 1 with no flip, so RotateRight.
            switch (quarterTurns % 4)
            {
                case 1:
                    return flipHorizontal ? ImageOrientationEnum.FlipHorizontalRotateLeft : ImageOrientationEnum.RotateRight;
                case 2:
                    return flipHorizontal ? ImageOrientationEnum.FlipVertical : ImageOrientationEnum.Rotate180;
                case 3:
                    return flipHorizontal ? ImageOrientationEnum.FlipHorizontalRotateRight : ImageOrientationEnum.RotateLeft;
                default:
                    return flipHorizontal ? ImageOrientationEnum.FlipHorizontal : ImageOrientationEnum.Horizontal;
            }
        }

        public void RotateImageCW()
        {
            // With exactly one flip, the flip comes after the rotation and mirrors its direction,
            // so the stored angle moves three quarter turns instead of one. Two flips act as a
            // half turn and keep the direction.
            Rotate(FlipHorizontal != FlipVertical ? 3 : 1);
            FlipRotateDiff = ImageOrientationEnum.RotateRight;
        }

        public void RotateImageCCW()
        {
            Rotate(FlipHorizontal != FlipVertical ? 1 : 3);
            FlipRotateDiff = ImageOrientationEnum.RotateLeft;
        }

        public void FlipImageVertical()
        {
            // Flipping toggles, so two vertical flips cancel; the angle stays as it is because the
            // flip is applied after the rotation.
            FlipVertical = !FlipVertical;
            FlipRotateDiff = ImageOrientationEnum.FlipVertical;
        }

        public void FlipImageHorizontal()
        {
            FlipHorizontal = !FlipHorizontal;
            FlipRotateDiff = ImageOrientationEnum.FlipHorizontal;
        }

        public void Reset()
        {
            Angle = RotationAngle.Rotate0;
            FlipVertical = false;
            FlipHorizontal = false;
            FlipRotateDiff = ImageOrientationEnum.Horizontal;
        }

        public void SetFlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            Angle = flipRotateInfo.Angle;
            FlipVertical = flipRotateInfo.FlipVertical;
            FlipHorizontal = flipRotateInfo.FlipHorizontal;
            FlipRotateDiff = flipRotateInfo.FlipRotateDiff;
        }

        public void SetFlipRotateInfo(ImageOrientationEnum orientation)
        {
            // Each orientation is stored with the vertical flag cleared and at most a horizontal
            // flip; for example, FlipVertical becomes Rotate180 plus a horizontal flip, which the
            // mapper turns back into FlipVertical.
            FlipVertical = false;
            switch (orientation)
            {
                case ImageOrientationEnum.FlipHorizontal:
                    Angle = RotationAngle.Rotate0;
                    FlipHorizontal = true;
                    break;
                case ImageOrientationEnum.Rotate180:
                    Angle = RotationAngle.Rotate180;
                    FlipHorizontal = false;
                    break;
                case ImageOrientationEnum.FlipVertical:
                    Angle = RotationAngle.Rotate180;
                    FlipHorizontal = true;
                    break;
                case ImageOrientationEnum.FlipHorizontalRotateLeft:
                    Angle = RotationAngle.Rotate90;
                    FlipHorizontal = true;
                    break;
                case ImageOrientationEnum.RotateRight:
                    Angle = RotationAngle.Rotate90;
                    FlipHorizontal = false;
                    break;
                case ImageOrientationEnum.FlipHorizontalRotateRight:
                    Angle = RotationAngle.Rotate270;
                    FlipHorizontal = true;
                    break;
                case ImageOrientationEnum.RotateLeft:
                    Angle = RotationAngle.Rotate270;
                    FlipHorizontal = false;
                    break;
                // Horizontal and any unlisted value reset to no rotation and no flip, yet
                // FlipRotateDiff still takes the value as passed.
                default:
                    Angle = RotationAngle.Rotate0;
                    FlipHorizontal = false;
                    break;
            }

            FlipRotateDiff = orientation;
        }

        private void Rotate(int quarterTurns)
        {
            // Adding modulo 4 keeps the angle within the four steps; for example, Rotate270 (3)
            // plus one quarter turn gives 4 % 4 = 0, which is Rotate0.
            Angle = (RotationAngle)(((int)Angle + quarterTurns) % 4);
        }
    }
}
