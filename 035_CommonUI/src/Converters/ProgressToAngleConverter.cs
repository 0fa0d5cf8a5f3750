/*
 * Maps a progress value to a sweep angle in degrees, using the ProgressBar passed as the second
 * bound value. It returns 0 when that value is not a ProgressBar.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Common.UI.Converters
{
    public class ProgressToAngleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var value = (double)values[0];

            if (values[1] is ProgressBar progress == false)
                return 0;

            // Example: a value of 50 with Minimum 0 and Maximum 100 gives 359.999 * 0.5 =
            // 179.9995, so the full value stops just short of 360.
            return (359.999) * (value / (progress.Maximum - progress.Minimum));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
