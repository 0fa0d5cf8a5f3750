/*
 * Turns a Point into a Thickness that lifts an element by Y and pads both sides by X; for example,
 * (10, 5) becomes left 10, top -5, right 10, bottom 5.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Common.BlurPopup.Converters
{
    public class StartPointToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Point point = (Point)value;

            return new Thickness(point.X, -point.Y, point.X, point.Y);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
