namespace Common.Transform.Models
{
    /// <summary>
    /// Which axes the transform frame is mirrored on.
    /// </summary>
    public class FlipInfo
    {
        public FlipInfo(bool isHorizontalFlip, bool isVerticalFlip)
        {
            IsHorizontalFlip = isHorizontalFlip;
            IsVerticalFlip = isVerticalFlip;
        }

        public bool IsHorizontalFlip { get; }
        public bool IsVerticalFlip { get; }
    }
}
