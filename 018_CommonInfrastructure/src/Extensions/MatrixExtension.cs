using System;
using System.Windows.Media;

namespace Common.Infrastructure.Extensions
{
    public static class MatrixExtension
    {
        /// <summary>
        /// Gets the angle the specified <see cref="Matrix"/> is rotated (in degrees)
        /// </summary>
        /// <param name="matrix">The <see cref="Matrix"/> to get the angle from</param>
        /// <returns>The angle the <see cref="Matrix"/> is rotated (in degrees)</returns>
        public static double GetAngleInDegrees(this Matrix matrix)
        {
            // Result lies in -180..180 degrees; e.g. M12 = 1 and M11 = 0 give 90.
            return Math.Atan2(matrix.M12, matrix.M11) * 180 / Math.PI;
        }

        /// <summary>
        /// Gets the flip type the specified <see cref="Matrix"/> is flipped
        /// </summary>
        /// <param name="matrix">The <see cref="Matrix"/> to get the Flip from</param>
        /// <returns>The product of the signs of M11 and M22: -1 when flipped along one axis, 1 otherwise</returns>
        public static double GetFlip(this Matrix matrix)
        {
            // Math.Sign(0) is 0, so when M11 or M22 is zero the result is 0, not ±1.
            return Math.Sign(matrix.M11) * Math.Sign(matrix.M22);
        }
    }
}
