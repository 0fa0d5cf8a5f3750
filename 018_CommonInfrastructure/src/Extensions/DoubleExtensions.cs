using System;

namespace Common.Infrastructure.Extensions
{
    public static class DoubleExtensions
    {
        private const double DefaultTolerance = 1e-6;

        public static bool IsCloseTo(this double value, double other, double tolerance = DefaultTolerance)
        {
            return Math.Abs(value - other) <= tolerance;
        }
    }
}
