using System.Windows;

namespace Common.Core.Models.Zoom.Points
{
    /// <summary>
    /// A point on the image, normalized to 0..1 of the image size.
    /// </summary>
    public readonly record struct ImagePoint(double X, double Y)
    {
        public static implicit operator ImagePoint(Point point) => new ImagePoint(point.X, point.Y);

        public static implicit operator Point(ImagePoint point) => new Point(point.X, point.Y);
    }
}
