/*
 * Computes a left-only margin from two bound widths, container first and content second, and
 * returns a zero Thickness when either value is missing or unset.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.ImageView.Converters;

public class ToolbarWidthToMarginMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null || values.Length < 2 || values[0] == DependencyProperty.UnsetValue
                          || values[1] == DependencyProperty.UnsetValue)
        {
            return new Thickness();
        }

        var containerwith = (double)values[0];
        var contentwidth = (double)values[1];

        // A wider container pulls the content left by half the excess, so a container of 500 and
        // content of 300 give -100; otherwise the margin is 0.
        var leftMargin = containerwith > contentwidth ? -(containerwith - contentwidth) / 2 : 0;

        return new Thickness(leftMargin, 0, 0, 0);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
