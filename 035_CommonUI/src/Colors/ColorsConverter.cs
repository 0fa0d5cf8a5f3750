/*
 * Turns colour notations into WPF colour types: hex strings become frozen solid brushes through
 * one shared BrushConverter, and HSV triples become RGB colours by hue sector. Hint builds its two
 * brushes once, when the type is initialized.
 */
using System;
using System.Windows.Media;

namespace Common.UI.Colors
{
    public static class ColorsConverter
    {
        private static readonly BrushConverter BrushConverter = new BrushConverter();

        /// <summary>
        /// Конвертирует строку цвета в формате hex в замороженную кисть SolidColorBrush
        /// </summary>
        /// <param name="hexColor">#FFAABBCC</param>
        /// <returns></returns>
        public static SolidColorBrush FromHex(string hexColor)
        {
            SolidColorBrush brush = (SolidColorBrush)BrushConverter.ConvertFromString(hexColor);
            // Freezing makes the brush immutable, so one instance can be shared across threads, as
            // Hint's static brushes are.
            if (brush?.CanFreeze == true)
            {
                brush.Freeze();
            }
            return brush;
        }

        /// <summary>
        /// Конвертор из HSV в Color
        /// </summary>
        /// <param name="h">[0, 360)</param>
        /// <param name="s">[0, 1]</param>
        /// <param name="v">[0, 1]</param>
        public static System.Windows.Media.Color ConvertHSVToColor(double h, double s, double v)
        {
            // Формула позаимствована с https://ru.wikipedia.org/wiki/HSV_%D0%B8_HSL#%D0%9F%D0%B5%D1%80%D0%B5%D0%B2%D0%BE%D0%B4_%D0%B8%D0%B7_HSV_%D0%B2_RGB

            double c = s * v;
            double m = v - c;
            // Wraps any hue into [0, 360): -30 becomes 330, and dividing by 60 then gives sector
            // 5.5.
            h -= 360 * Math.Floor(h / 360.0);
            h /= 60.0;
            double x = c * (1 - Math.Abs(h - 2 * Math.Floor(h / 2.0) - 1));

            // Despite their names, b holds the smallest channel, g the largest and r the middle
            // one, and each case places them for its sector. E.g. h=120, s=v=1 gives c=1, m=0,
            // sector 2 and x=0, so case 2 returns (0, 255, 0). An s or v outside [0, 1] can push a
            // value outside 0..255, and Convert.ToByte then throws.
            byte b = Convert.ToByte(255 * m),
                g = Convert.ToByte(255 * (m + c)),
                r = Convert.ToByte(255 * (m + x));
            switch ((int)h)
            {
                case 0:
                    return System.Windows.Media.Color.FromRgb(g, r, b);
                case 1:
                    return System.Windows.Media.Color.FromRgb(r, g, b);
                case 2:
                    return System.Windows.Media.Color.FromRgb(b, g, r);
                case 3:
                    return System.Windows.Media.Color.FromRgb(b, r, g);
                case 4:
                    return System.Windows.Media.Color.FromRgb(r, b, g);
                case 5:
                    return System.Windows.Media.Color.FromRgb(g, b, r);
                default:
                    return System.Windows.Media.Color.FromRgb(255, 255, 255);
            }
        }
    }


    public static class Hint
    {
        /// <summary>
        /// #33FFFFFF
        /// </summary>
        public static Brush Background { get; } = ColorsConverter.FromHex("#33FFFFFF");

        /// <summary>
        /// #14FFFFFF
        /// </summary>
        public static Brush BorderBackground { get; } = ColorsConverter.FromHex("#14FFFFFF");
    }
}
