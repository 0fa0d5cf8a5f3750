/*
 * WPF value converter that passes the converter parameter straight through on Convert and returns
 * the double 0.0 on ConvertBack. A single ThicknessConverter instance is shared by the type and
 * created once in its static constructor.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Infrastructure.Common.Converter
{
    public class PixelPerfectThicknessConverter : IValueConverter
    {
        private static readonly ThicknessConverter ThicknessConverter;

        static PixelPerfectThicknessConverter()
        {
            ThicknessConverter = new ThicknessConverter();
        }
        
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
