/*
 * Converts radians to degrees with the sign flipped, and converts back the same way. For example,
 * π/4 becomes -45, and -45 returns to π/4.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.SetOrientation.Converters
{
    public class SliderAngleValueToMiplConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return -(double)value * 180 / Math.PI;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return -(double)value * Math.PI / 180;
        }
    }
}
