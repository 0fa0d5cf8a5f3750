/*
 * Treats two points as equal when both coordinates differ by less than the threshold.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Common.Infrastructure.Comparers
{
    public class PointComparer : IEqualityComparer<Point>
    {
        private readonly double threshold;

        public PointComparer(double threshold)
        {
            this.threshold = threshold;
        }

        public bool Equals(Point lhs, Point rhs)
        {
            return Math.Abs(lhs.X - rhs.X) < this.threshold && Math.Abs(lhs.Y - rhs.Y) < this.threshold;
        }

        public int GetHashCode(Point obj)
        {
            // A constant hash sends every point to the same bucket, so hashed collections decide
            // matches by Equals alone.
            return 0;
        }
    }
}
