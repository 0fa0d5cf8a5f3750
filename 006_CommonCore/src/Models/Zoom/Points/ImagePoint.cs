using System.Windows;

namespace Common.Core.Models.Zoom.Points
{
    /// <summary>
    /// A point on the image, normalized to 0..1 of the image size.
    /// </summary>
    public struct ImagePoint
    {
        public ImagePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }

        public static implicit operator ImagePoint(Point point) => new ImagePoint(point.X, point.Y);

        public static implicit operator Point(ImagePoint point) => new Point(point.X, point.Y);
    }
}
