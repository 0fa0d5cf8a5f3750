/*
 * Computes the horizontal offset that centres a tooltip on its target: half the target width minus
 * half the tooltip width. It returns NaN while either bound value is still unset.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Common.UI.Converters
{
    /// <summary>
    /// Converter used to center the ToolTip horizontally
    /// </summary>
    public class CenterToolTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.FirstOrDefault(v => ReferenceEquals(v, DependencyProperty.UnsetValue)) != null)
                return double.NaN;

            var target = (double)values[0];
            var source = (double)values[1];

            // Example: a target of 200 and a tooltip of 120 give 100 - 60 = 40. A tooltip wider
            // than its target gives a negative offset.
            return target / 2 - source / 2;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
