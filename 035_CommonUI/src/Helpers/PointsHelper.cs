/*
 * Converts between WPF Point and MiplPoint arrays, finds midpoints, and mirrors or scales point
 * sets by routing them through a WPF Matrix.
 */
using System.Windows;
using System.Windows.Media;
using Common.Infrastructure.DataModels;
using MiplPoint = Common.Infrastructure.DataModels.MiplPoint;

namespace Common.UI.Helpers;

public static class PointsHelper
{
    public static Point GetMiddlePoint(Point p1, Point p2)
    {
        var x = (p2.X + p1.X) / 2;
        var y = (p2.Y + p1.Y) / 2;
        return new Point(x, y);
    }

    public static MiplPoint GetMiddlePoint(MiplPoint p1, MiplPoint p2)
    {
        double x = (p2.X + p1.X) / 2;
        double y = (p2.Y + p1.Y) / 2;
        return new MiplPoint(x, y);
    }

    public static MiplPoint[] Flip(
        MiplPoint[] miplPoints,
        MiplPoint midpoint,
        double x,
        double y
        )
    {
        var wpfPoints = ToPoints(miplPoints);
        var matrix = new Matrix();
        // ScaleAt maps each point to midpoint + factor × (point - midpoint), so factor -1 on x
        // turns (10,5) about (4,0) into (-2,5); Transform rewrites the array in place.
        matrix.ScaleAt(x, y, midpoint.X, midpoint.Y);
        matrix.Transform(wpfPoints);
        return ToMiplPoints(wpfPoints);
    }

    public static Point[] ToPoints(this MiplPoint[] source)
    {
        return source.Select(p => new Point(p.X, p.Y)).ToArray();
    }

    public static MiplPoint[] ToMiplPoints(this Point[] source)
    {
        return source.Select(p =>
        {
            var x = p.X;
            var y = p.Y;
            return new MiplPoint(x, y);
        }).ToArray();
    }

    /// <summary>
    /// Subtracting (1,0) from the origin gives (-1,0), a unit vector pointing along negative X.
    /// </summary>
    public static Vector HorizontalVector { get; } = Point.Subtract(
             new Point(0, 0),
             new Point(1, 0));
}
