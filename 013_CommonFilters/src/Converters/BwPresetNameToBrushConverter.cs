/*
 * Maps a preset name string to a SolidColorBrush for a one-way binding.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Common.Filters.Converters
{
    public class BwPresetNameToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays null for anything but the strings "0" to "5". That includes null and
            // non-string values, because the as-cast yields null and no case matches.
            object objColor = null;
            switch (value as string)
            {
                case "0":
                    objColor = ColorConverter.ConvertFromString("#FFFFFF");
                    break;
                case "1":
                    objColor = ColorConverter.ConvertFromString("#C87B7A");
                    break;
                case "2":
                    objColor = ColorConverter.ConvertFromString("#BC8D56");
                    break;
                case "3":
                    objColor = ColorConverter.ConvertFromString("#BDB15B");
                    break;
                case "4":
                    objColor = ColorConverter.ConvertFromString("#82A76E");
                    break;
                case "5":
                    objColor = ColorConverter.ConvertFromString("#87AAC4");
                    break;
            }

            // Unboxing null to Color? lets the null-coalescing fall back to Colors.Red, so every
            // input gets a brush.
            return new SolidColorBrush((Color?)objColor ?? Colors.Red);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source value untouched when the target changes.
            return Binding.DoNothing;
        }
    }
}
