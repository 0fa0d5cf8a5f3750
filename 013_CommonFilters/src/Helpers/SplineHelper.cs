/*
 * Builds a natural cubic spline through control points and samples it as a lookup table.
 * CreatePreparedSplineCurve clamps knots to the unit square, warps their X by a power and scales
 * both axes to numElements. It then hands them to CreateSplineCurve, which gets second derivatives
 * from SecondDerivative, evaluates each segment at integer positions and fills the flat ends. The
 * table is read back through the same warp.
 */
using System.Collections.Generic;
using System.Windows;

namespace Common.Filters.Helpers
{
    public class SplineHelper
    {
        /// <summary>
        /// Piecewise linear in power, joined at 0.5 where it returns 1: power 0 gives 3.5 and power
        /// 1 gives 0.25.
        /// </summary>
        public static double PowerFunction(double power)
        {
            var x = power - 0.5;

            if (x <= 0)
            {
                return 1 - x * 5;
            }
            return 1 - x * 1.5;

        }

        // warning: Array 'points' assumed to be sorted on values of the x parameter!
        /// <returns> array containing second derivatives at each control point </returns>
        public static double[] SecondDerivative(List<Point> points)
        {
            // Solves the tridiagonal system of a natural spline, whose end rows force a zero
            // second derivative. Fewer than two points give null, and two points give zeros, which
            // is a straight line.
            var n = points.Count;

            if (n <= 0)
            {
                return null;
            }
            if (n == 1)
            {
                return null;
            }

            var matrix = new double[n, 3];
            var result = new double[n];

            matrix[0, 1] = 1;
            matrix[0, 0] = 0;
            matrix[0, 2] = 0;

            for (var i = 1; i < n - 1; ++i)
            {
                var p1 = points[i - 1];
                var p2 = points[i];
                var p3 = points[i + 1];
                // Row i ties the second derivatives of knots i-1, i and i+1; its right side is the
                // change in slope across knot i.
                matrix[i, 0] = (p2.X - p1.X) / 6;
                matrix[i, 1] = (p3.X - p1.X) / 3;
                matrix[i, 2] = (p3.X - p2.X) / 6;
                result[i] = (p3.Y - p2.Y) / (p3.X - p2.X) - (p2.Y - p1.Y) / (p2.X - p1.X);
            }

            result[0] = 0;
            result[n - 1] = 0;
            matrix[n - 1, 1] = 1;
            matrix[n - 1, 0] = 0;
            matrix[n - 1, 2] = 0;

            // The forward sweep clears the sub-diagonal and the backward sweep clears the
            // super-diagonal, leaving a diagonal that is divided out below. For knots (0,0),
            // (1,1), (2,0), row 1 is 1/6, 2/3, 1/6 with right side -2, so the middle derivative is
            // -3 and both ends are 0.
            for (var i = 1; i < n; ++i)
            {
                var k = matrix[i, 0] / matrix[i - 1, 1];
                matrix[i, 1] -= k * matrix[i - 1, 2];
                matrix[i, 0] = 0;
                result[i] -= k * result[i - 1];
            }

            for (var i = n - 2; i >= 0; --i)
            {
                var k = matrix[i, 2] / matrix[i + 1, 1];
                matrix[i, 1] -= k * matrix[i + 1, 0];
                matrix[i, 2] = 0;
                result[i] -= k * result[i + 1];
            }

            var secondDerivatives = new double[n];
            for (var i = 0; i < n; ++i)
            {
                var k = result[i] / matrix[i, 1];
                secondDerivatives[i] = k;
            }

            return secondDerivatives;
        }

        /// <summary>
        /// Returns numElements + 1 heights divided by numElements and indexed by integer X. Knot X
        /// values must be sorted and lie within 0 to numElements.
        /// </summary>
        public static double[] CreateSplineCurve(List<Point> points, int numElements)
        {
            // Null for fewer than two points, in which case null is returned.
            var derivatives = SecondDerivative(points);
            if (derivatives == null)
            {
                return null;
            }
            var derivativesDim = derivatives.Length;
            if (derivativesDim < 1)
            {
                return null;
            }

            var derivx = new double[derivativesDim];
            for (var i = 0; i < derivativesDim; i++)
            {
                derivx[i] = derivatives[i];
            }

            var curve = new double[numElements + 1];
            for (var i = 0; i < derivativesDim - 1; i++)
            {
                var p1 = points[i];
                var p2 = points[i + 1];

                // Samples each integer j from the knot's truncated X up to, but not including, the
                // next knot's, so segments never overlap. Knots (0,0) and (2,2) with zero
                // derivatives give t 0.5 at j=1 and height 1.
                for (var j = (int)p1.X; j < (int)p2.X; j++)
                {
                    var t = (j - p1.X) / (p2.X - p1.X);
                    var a = 1 - t;
                    var b = t;
                    var h = p2.X - p1.X;

                    var tempD = a * p1.Y + b * p2.Y + h * h / 6 *
                        ((a * a * a - a) * derivx[i] + (b * b * b - b) * derivx[i + 1]);
                    // Clamped before dividing, so spline overshoot never leaves the 0 to 1 range.
                    tempD = System.Math.Max(0, System.Math.Min(numElements, tempD * 1.0));
                    curve[j] = tempD / numElements;
                }
            }

            var start = (int)points[0].X;
            var end = (int)points[points.Count - 1].X;
            var baselow = points[0].Y / numElements;
            var basehigh = points[points.Count - 1].Y / numElements;

            // Slots before the first knot, and from the last knot on, repeat the end knots'
            // heights; the final slot always gets the last height.
            if (start > 0)
            {
                for (var i = 0; i < start; ++i)
                {
                    curve[i] = baselow;
                }
            }

            if (end < numElements)
            {
                for (var i = end; i < numElements; ++i)
                {
                    curve[i] = basehigh;
                }
            }

            curve[numElements] = basehigh;

            return curve;
        }

        /// <summary>
        /// Main function to prepare and create spline curve
        /// </summary>
        /// <param name="knots"> point in scale of [0,1], [0,1] </param>
        /// <param name="numElements"> numbers of unity parts that scale will be divided</param>
        /// <param name="power">x = (x)^(1/power)</param>
        public static List<Point> CreatePreparedSplineCurve(List<Point> knots, int numElements, double power)
        {
            if (knots.Count <= 0) 
                return null;

            var calibratedKnots = new List<Point>(knots.Count);
            foreach (var m in knots)
            {
                var x = System.Math.Min(1, System.Math.Max(0, m.X));
                var y = System.Math.Min(1, System.Math.Max(0, m.Y));
                // For positive power the warp keeps sorted knots sorted, as SecondDerivative
                // requires.
                x = System.Math.Pow(x, 1/power);
                x = x * numElements;
                y = y * numElements;
                
                calibratedKnots.Add(new Point(x, y));
            }

            var spline = CreateSplineCurve(calibratedKnots, numElements);
            if (spline == null)
                return null;

            var interpolatedPoints = new List<Point>(numElements + 1);
            for (var i = 0; i < numElements + 1; i++)
            {
                // The same warp maps output position to table index: with power 2 and numElements
                // 100, i 25 reads slot 50, which is where a knot with X 0.25 was placed.
                var fromPower = System.Math.Floor(System.Math.Pow(((double)i / numElements), 1 / power) * numElements);
                interpolatedPoints.Add(new Point((double)i / numElements, spline[(int)fromPower]));
            }

            return interpolatedPoints;
        }
    }
}
