using System;
using System.Collections.Generic;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Models.Zoom.Points;

namespace Common.UI.Comparers
{
    /// <summary>
    /// Tolerance-based equality that checks X and Y separately; the default tolerance is 0.001.
    /// </summary>
    public class PointComparer : IEqualityComparer<ImagePoint>, IPointComparer
    {
        private readonly double _threshold;

        /// <summary>
        /// Initializes a new instance of the <see cref="PointComparer"/> class.
        /// </summary>
        public PointComparer()
        {
            _threshold = 1E-03;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointComparer"/> class.
        /// </summary>
        /// <param name="threshold">The threshold.</param>
        public PointComparer(double threshold)
        {
            _threshold = threshold;
        }

        public bool Equals(ImagePoint lhs, ImagePoint rhs)
        {
            // The comparison is strict: a difference equal to the threshold counts as unequal. A
            // threshold of zero or below makes even identical points unequal.
            return Math.Abs(lhs.X - rhs.X) < _threshold && Math.Abs(lhs.Y - rhs.Y) < _threshold;
        }

        public int GetHashCode(ImagePoint obj)
        {
            return obj.GetHashCode();
        }

        public bool Equals(Point lhs, Point rhs)
        {
            return Math.Abs(lhs.X - rhs.X) < _threshold && Math.Abs(lhs.Y - rhs.Y) < _threshold;
        }

        public int GetHashCode(Point obj)
        {
            return obj.GetHashCode();
        }
    }
}
