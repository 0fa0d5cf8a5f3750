/*
 * Converts hue, saturation and lightness to an opaque WPF Color with the usual HSL formula. The
 * three channels share one hue helper, and each channel is rounded to a byte.
 */
using System;
using System.Windows.Media;

namespace Common.Filters.Helpers
{
    public static class ColorsHelper
    {
        /// <summary>
        /// Converts HSL, each component in 0..1 (hue as a fraction of the full turn), to an opaque
        /// RGB color.
        /// </summary>
        public static Color ConvertHSLtoRGB(double h, double s, double l)
        {
            // Wraps the hue into 0..1: 1.25 becomes 0.25 and -0.25 becomes 0.75.
            h -= Math.Floor(h);
            s = Math.Min(1, Math.Max(0, s));
            l = Math.Min(1, Math.Max(0, l));

            // With zero saturation all three channels equal the lightness, which gives a grey.
            double r = l, g = l, b = l;
            if (s > 0)
            {
                // Example h=0, s=1, l=0.5: q=1 and p=0. Red gets t=1/3, which returns q, so 255.
                // Green gets t=0, which returns 0. Blue gets t=-1/3, wrapped to 2/3, which returns
                // p, so 0. The result is pure red.
                var q = l < 0.5 ? l * (1 + s) : l + s - l * s;
                var p = 2 * l - q;
                r = HueToChannel(p, q, h + 1.0 / 3);
                g = HueToChannel(p, q, h);
                b = HueToChannel(p, q, h - 1.0 / 3);
            }

            return Color.FromRgb(ToByte(r), ToByte(g), ToByte(b));
        }

        private static double HueToChannel(double p, double q, double t)
        {
            if (t < 0)
            {
                t += 1;
            }
            if (t > 1)
            {
                t -= 1;
            }

            if (t < 1.0 / 6)
            {
                return p + (q - p) * 6 * t;
            }
            if (t < 1.0 / 2)
            {
                return q;
            }
            if (t < 2.0 / 3)
            {
                return p + (q - p) * (2.0 / 3 - t) * 6;
            }
            return p;
        }

        private static byte ToByte(double value)
        {
            // The channel values stay within 0..1, so the result lies in 0..255.
            return (byte)Math.Round(value * 255);
        }
    }
}
