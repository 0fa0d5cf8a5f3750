/*
 * Turns any bound value into its string form in upper case, using the binding's culture, for
 * one-way display.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.MVVM.Converters
{
    /// <summary>
    /// Shows the bound text in upper case.
    /// </summary>
    public class CapsLockConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value stays null instead of becoming an empty string.
            return value?.ToString().ToUpper(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
