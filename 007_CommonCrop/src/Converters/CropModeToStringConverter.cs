/*
 * One-way WPF converter that turns a CropModeEnum binding value into its label from
 * CropModeEnumExtension.ToString.
 */
using Common.Infrastructure.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Crop.Converters
{
    public class CropModeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed bool true selects the full name. A null, a string or any other
            // parameter gives the short label.
            bool isFullName = parameter is bool && (bool)parameter;

            return CropModeEnumExtension.ToString((CropModeEnum)value, isFullName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
