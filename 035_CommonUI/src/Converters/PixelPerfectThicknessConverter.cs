/*
 * Passes the converter parameter through as the result and ignores the bound value. ConvertBack
 * always returns the double 0, not a Thickness.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.UI.Converters
{
    public class PixelPerfectThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0d;
        }

        /// <summary>
        /// A single ThicknessConverter is created when the type is first used.
        /// </summary>
        private static readonly ThicknessConverter ThicknessConverter = new ThicknessConverter();
    }
}
