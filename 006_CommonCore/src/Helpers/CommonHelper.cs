using System.Drawing;
using System.Globalization;
using System.Text;

namespace Common.Core.Helpers
{
    /// <summary>
    /// Small conversions shared by the history readers and writers.
    /// </summary>
    public static class CommonHelper
    {
        public static byte[] GetBytes(string data)
        {
            return Encoding.UTF8.GetBytes(data ?? string.Empty);
        }

        /// <summary>
        /// Reads a size written as "{width, height}"; anything else gives Size.Empty.
        /// </summary>
        public static Size ParseSizeFromString(string value)
        {
            var parts = value?.Trim().TrimStart('{').TrimEnd('}').Split(',');
            if (parts == null || parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var width)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var height))
            {
                return Size.Empty;
            }

            return new Size((int)width, (int)height);
        }
    }
}
