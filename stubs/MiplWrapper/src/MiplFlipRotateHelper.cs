// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: maps sizes, points and rectangles between the stored image and its displayed orientation.
using System;
using System.Drawing;

namespace MiplWrapper
{
    public static class MiplFlipRotateHelper
    {
        private static bool SwapsSides(ImageOrientationEnum orientation)
        {
            return orientation == ImageOrientationEnum.FlipHorizontalRotateLeft
                || orientation == ImageOrientationEnum.RotateRight
                || orientation == ImageOrientationEnum.FlipHorizontalRotateRight
                || orientation == ImageOrientationEnum.RotateLeft;
        }

        public static Size GetFlipRotateSize(Size size, ImageOrientationEnum orientation)
        {
            return SwapsSides(orientation) ? new Size(size.Height, size.Width) : size;
        }

        /// <summary>
        /// A point of the stored image, of the given size, as it is displayed.
        /// </summary>
        public static Point GetVisualPoint(Point point, Size imageSize, ImageOrientationEnum orientation)
        {
            int w = imageSize.Width, h = imageSize.Height, x = point.X, y = point.Y;
            switch (orientation)
            {
                case ImageOrientationEnum.FlipHorizontal: return new Point(w - x, y);
                case ImageOrientationEnum.Rotate180: return new Point(w - x, h - y);
                case ImageOrientationEnum.FlipVertical: return new Point(x, h - y);
                case ImageOrientationEnum.FlipHorizontalRotateLeft: return new Point(y, x);
                case ImageOrientationEnum.RotateRight: return new Point(h - y, x);
                case ImageOrientationEnum.FlipHorizontalRotateRight: return new Point(h - y, w - x);
                case ImageOrientationEnum.RotateLeft: return new Point(y, w - x);
                default: return point;
            }
        }

        /// <summary>
        /// A displayed point back in the stored image, of the given size.
        /// </summary>
        public static Point GetFlipRotatePoint(Point point, Size imageSize, ImageOrientationEnum orientation)
        {
            int w = imageSize.Width, h = imageSize.Height, x = point.X, y = point.Y;
            switch (orientation)
            {
                case ImageOrientationEnum.FlipHorizontal: return new Point(w - x, y);
                case ImageOrientationEnum.Rotate180: return new Point(w - x, h - y);
                case ImageOrientationEnum.FlipVertical: return new Point(x, h - y);
                case ImageOrientationEnum.FlipHorizontalRotateLeft: return new Point(y, x);
                case ImageOrientationEnum.RotateRight: return new Point(y, h - x);
                case ImageOrientationEnum.FlipHorizontalRotateRight: return new Point(w - y, h - x);
                case ImageOrientationEnum.RotateLeft: return new Point(w - y, x);
                default: return point;
            }
        }

        /// <summary>
        /// A rectangle of the stored image, of the given size, as it is displayed.
        /// </summary>
        public static Rectangle GeVisualUpdateRect(Rectangle rect, Size imageSize, ImageOrientationEnum orientation)
        {
            var a = GetVisualPoint(rect.Location, imageSize, orientation);
            var b = GetVisualPoint(new Point(rect.Right, rect.Bottom), imageSize, orientation);
            return Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }
    }
}
