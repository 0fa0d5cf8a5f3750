using System;
using System.Globalization;

namespace Common.Core.Helpers
{
    /// <summary>
    /// Turns exposure times into the strings photographers read.
    /// </summary>
    public static class ValueConverterHelper
    {
        /// <summary>
        /// Times under a second become "1/N" (0.004 gives "1/250"); longer ones stay decimal
        /// (2.5 gives "2.5").
        /// </summary>
        public static string ConvertDoubleToFractionString(double value)
        {
            if (value > 0 && value < 1)
            {
                return $"1/{Math.Round(1 / value).ToString(CultureInfo.InvariantCulture)}";
            }

            return value.ToString("0.#", CultureInfo.InvariantCulture);
        }
    }
}
