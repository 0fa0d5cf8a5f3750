/*
 * WPF value converter that returns the binding's converter parameter unchanged and disregards the
 * source value. Converting back always gives the double 0.0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Infrastructure.Common.Converter
{
    public class PixelPerfectFontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return parameter;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return 0.0;
        }
    }
}
