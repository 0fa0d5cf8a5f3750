/*
 * Turns a border Thickness into a symmetric inset: the parameter is the indent, applied left and
 * right when the border has a left edge and top and bottom when it has a top edge. For example,
 * border (1,0,1,0) with parameter "4" gives (4,0,4,0).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.GLImageView.Converters
{
	public class VisibleBorderPartsConverter : IValueConverter
    {
        private static readonly Thickness ZeroThickness = new Thickness(0);

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Thickness borderThickness)
            {
                double indent;

                // The parameter may be a double or a numeric string; anything else yields zero
                // thickness.
                if (parameter is double d)
                    indent = d;
                else if (!double.TryParse(parameter as string, out indent))
                    return ZeroThickness;

                double top = borderThickness.Top > 0 ? indent : 0;
                double left = borderThickness.Left > 0 ? indent : 0;

                return new Thickness(left, top, left, top);
            }

            return ZeroThickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new InvalidOperationException();
        }

        #endregion
    }
}
