/*
 * Returns the converter parameter unchanged as the font size, whatever value is bound. Converting
 * back always yields 0 as a double.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.UI.Converters
{
    public class PixelPerfectFontSizeConverter : IValueConverter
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
