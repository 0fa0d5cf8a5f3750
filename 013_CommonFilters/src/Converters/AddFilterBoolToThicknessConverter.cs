/*
 * Turns a bool into a border thickness: true drops the left edge and keeps 1 elsewhere, while null
 * or false gives 1 on every side. ConvertBack never writes the source.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Common.Filters.Converters
{
    public class AddFilterBoolToThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && (bool)value ? new Thickness(0, 1, 1, 1) : new Thickness(1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
