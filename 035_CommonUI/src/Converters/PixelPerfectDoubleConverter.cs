/*
 * A binding converter that ignores the bound value and returns the converter parameter as is.
 * ConvertBack always returns the double 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.UI.Converters
{
    public class PixelPerfectDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0d;
        }
    }
}
