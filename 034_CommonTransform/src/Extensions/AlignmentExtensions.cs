using System.Windows;

namespace Common.Transform.Extensions
{
    public static class AlignmentExtensions
    {
        /// <summary>
        /// The opposite side: Left and Right swap; Center and Stretch stay.
        /// </summary>
        public static HorizontalAlignment Invert(this HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    return HorizontalAlignment.Right;
                case HorizontalAlignment.Right:
                    return HorizontalAlignment.Left;
                default:
                    return alignment;
            }
        }

        /// <summary>
        /// The opposite side: Top and Bottom swap; Center and Stretch stay.
        /// </summary>
        public static VerticalAlignment Invert(this VerticalAlignment alignment)
        {
            switch (alignment)
            {
                case VerticalAlignment.Top:
                    return VerticalAlignment.Bottom;
                case VerticalAlignment.Bottom:
                    return VerticalAlignment.Top;
                default:
                    return alignment;
            }
        }
    }
}
