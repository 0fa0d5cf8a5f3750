/*
 * Builds a Rect from four bound values in the order x, y, width, height, and splits a Rect back
 * into its Location and Size.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Common.UI.Converters
{
    public class WidthHeightPointToRectConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than four values yield an empty default Rect, and any value that is not a
            // double counts as 0.
            if (values.Length < 4) return new Rect();

            double x = values[0] as double? ?? default;
            double y = values[1] as double? ?? default;
            double width = values[2] as double? ?? default;
            double height = values[3] as double? ?? default;

            // A negative width or height makes the Size constructor throw ArgumentException.
            return new Rect(new Point(x, y), new Size(width, height));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return [((Rect)value).Location, ((Rect)value).Size];
        }
    }
}
