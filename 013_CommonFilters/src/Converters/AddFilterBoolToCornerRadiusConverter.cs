/*
 * Turns a bool into a corner radius for a binding: true squares the left corners and rounds the
 * right ones by 10, while null or false rounds all four by 10.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Common.Filters.Converters
{
    public class AddFilterBoolToCornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && (bool)value ? new CornerRadius(0, 10, 10, 0) : new CornerRadius(10);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
