using System;
using System.Linq;
using System.Windows;
using Common.Infrastructure.DataModels;
using Common.Transform.Models;
using DrawingSize = System.Drawing.Size;

namespace Common.Transform.Converters
{
    /// <summary>
    /// Lengths and sizes go between image pixels (the engine's format) and UI units, where the
    /// image spans 0..1 on each axis; points stay in pixels and are turned about a rotation point
    /// and mirrored.
    /// </summary>
    public class MoveTexturePositionConverter : IMoveTexturePositionConverter
    {
        private DrawingSize _imageSize;

        public void SetImageSize(DrawingSize size)
        {
            _imageSize = size;
        }

        /// <summary>
        /// A length in pixels as a share of the image width.
        /// </summary>
        public double ToUIFormat(in double value) => value / _imageSize.Width;

        public double FromUIFormat(in double value) => value * _imageSize.Width;

        public Size ToUIFormat(DrawingSize size) =>
            new Size((double)size.Width / _imageSize.Width, (double)size.Height / _imageSize.Height);

        public Size FromUIFormat(in Size value) =>
            new Size(value.Width * _imageSize.Width, value.Height * _imageSize.Height);

        /// <summary>
        /// Mirrors the points about the rotation point where the frame is flipped, then turns them
        /// by angle degrees about it.
        /// </summary>
        public Point[] ToMiplFormat(Point[] points, Point rotatePoint, double angle, FlipInfo flip)
        {
            return points.Select(point =>
            {
                var x = flip != null && flip.IsHorizontalFlip ? 2 * rotatePoint.X - point.X : point.X;
                var y = flip != null && flip.IsVerticalFlip ? 2 * rotatePoint.Y - point.Y : point.Y;
                return Rotate(new Point(x, y), rotatePoint, angle);
            }).ToArray();
        }

        /// <summary>
        /// Turns the points back by angle degrees about the rotation point.
        /// </summary>
        public Point[] FromMiplFormat(MiplPoint[] points, MiplPoint rotatePoint, in double angle)
        {
            var center = FromMiplFormat(rotatePoint);
            var backAngle = -angle;
            return points.Select(point => Rotate(FromMiplFormat(point), center, backAngle)).ToArray();
        }

        public Point[] FromMiplFormat(MiplPoint[] points) => points.Select(FromMiplFormat).ToArray();

        public Point FromMiplFormat(MiplPoint point) => new Point(point.X, point.Y);

        private static Point Rotate(Point point, Point center, double angle)
        {
            var radians = angle * Math.PI / 180;
            var cos = Math.Cos(radians);
            var sin = Math.Sin(radians);
            var dx = point.X - center.X;
            var dy = point.Y - center.Y;
            return new Point(center.X + dx * cos - dy * sin, center.Y + dx * sin + dy * cos);
        }
    }
}
