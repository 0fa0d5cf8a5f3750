/*
 * Multiplies a blend slider value by 200 and divides by 200 on the way back. For example, 0.5
 * becomes 100, and 100 becomes 0.5 again.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.SetOrientation.Converters
{
    class BlendSliderLinearValueToMiplConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value * 200;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value / 200;
        }
    }
}
