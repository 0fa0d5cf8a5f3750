using System;

namespace Common.Infrastructure.Extensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// The tolerance is absolute, not relative: 1e9 and 1e9 + 0.5 are not close.
        /// </summary>
        private const double DefaultTolerance = 1e-6;

        public static bool IsCloseTo(this double value, double other, double tolerance = DefaultTolerance)
        {
            return Math.Abs(value - other) <= tolerance;
        }

        public static bool IsCloseTo(this float value, double other, double tolerance = DefaultTolerance)
        {
            // The float is widened first, so its rounding error counts: 0.1f lies about 1.5e-9
            // from 0.1, which is within the default tolerance.
            return ((double)value).IsCloseTo(other, tolerance);
        }

        public static bool IsCloseTo(this double? value, double other, double tolerance = DefaultTolerance)
        {
            // A null value is never close to anything.
            return value.HasValue && value.Value.IsCloseTo(other, tolerance);
        }

        public static bool IsNotCloseTo(this double value, double other, double tolerance = DefaultTolerance)
        {
            return !value.IsCloseTo(other, tolerance);
        }
    }
}
