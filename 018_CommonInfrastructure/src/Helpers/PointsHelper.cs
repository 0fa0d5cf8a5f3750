/*
 * Provides geometry helpers for WPF Point and MiplPoint: midpoints, conversion between the two
 * point types, and mirroring point sets. Flip converts to WPF points, applies a scaling matrix,
 * then converts back.
 */
using Common.Infrastructure.DataModels;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Common.Infrastructure.Helpers
{
    public static class PointsHelper
    {
        public static Point GetMiddlePoint(Point p1, Point p2)
        {
            // Averages the coordinates; for example, (0,0) and (4,2) give (2,1).
            var x = (p2.X + p1.X) / 2;
            var y = (p2.Y + p1.Y) / 2;
            return new Point(x, y);
        }

        public static MiplPoint GetMiddlePoint(MiplPoint p1, MiplPoint p2)
        {
            var x = (p2.X + p1.X) / 2;
            var y = (p2.Y + p1.Y) / 2;
            return new MiplPoint(x, y);
        }

        public static MiplPoint[] Flip(MiplPoint[] miplPoints, MiplPoint midpoint, double x, double y)
        {
            var pts = miplPoints.ToPoints();
            var m = new Matrix();
            // Scaling by -1 mirrors across the midpoint. With x=-1, y=1 and midpoint (1,0), the
            // point (3,0) becomes (-1,0).
            m.ScaleAt(x, y, midpoint.X, midpoint.Y);
            // Matrix.Transform changes the array elements in place, so pts holds the result.
            m.Transform(pts);
            return pts.ToMiplPoints();
        }

        public static Point[] ToPoints(this MiplPoint[] source)
        {
            var points = source.Select(p => new Point(p.X, p.Y));
            return points.ToArray();
        }

        public static MiplPoint[] ToMiplPoints(this Point[] source)
        {
            var points = source.Select(p => new MiplPoint(p.X, p.Y));
            return points.ToArray();
        }


        /// <summary>
        /// (0,0) minus (1,0) gives (-1,0), a unit vector pointing along negative X.
        /// </summary>
        public static Vector HorizontalVector { get; } = Point.Subtract(new Point(0, 0), new Point(1, 0));
    }
}
