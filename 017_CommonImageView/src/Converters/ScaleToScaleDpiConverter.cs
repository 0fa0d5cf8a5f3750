/*
 * Divides the bound double by MonitorInfo.ScaleDpi, so 1.5 with a ScaleDpi of 1.25 gives 1.2;
 * converting back is not supported.
 */
using Common.Native.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.ImageView.Converters;

public class ScaleToScaleDpiConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (double)value / MonitorInfo.ScaleDpi;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
