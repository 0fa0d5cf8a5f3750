/*
 * Defines the preset background colors as ARGB hex strings and as shared brushes built from those
 * strings, and maps a brush back to its display name. ConvertToString matches on the text of the
 * brush's color. It therefore recognizes any brush whose color equals a preset, not only these
 * instances. DefaultHex is the value new settings start with.
 */
using System.Windows.Media;

namespace Common.Settings
{
    public static class BackgroundColors
    {
        public const string DarkHex = "#FF171717";
        public const string DarkGrayHex = "#FF313131";
        public const string GrayHex = "#FF555555";
        public const string LightGrayHex = "#FF747474";
        public const string WhiteHex = "#FFFFFFFF";
        public const string DefaultHex = DarkHex;

        /// <summary>
        /// These static brushes are shared by every caller, and BackgroundColorList puts these same
        /// objects into its entries.
        /// </summary>
        public static SolidColorBrush Dark = new SolidColorBrush((Color)ColorConverter.ConvertFromString(DarkHex));
        public static SolidColorBrush DarkGray = new SolidColorBrush((Color)ColorConverter.ConvertFromString(DarkGrayHex));
        public static SolidColorBrush Gray = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GrayHex));
        public static SolidColorBrush LightGray = new SolidColorBrush((Color)ColorConverter.ConvertFromString(LightGrayHex));
        public static SolidColorBrush White = new SolidColorBrush((Color)ColorConverter.ConvertFromString(WhiteHex));

        public static string ConvertToString(SolidColorBrush brush)
        {
            if (brush == null)
            {
                return string.Empty;
            }

            // Color.ToString gives "#AARRGGBB" in upper case. For example, White yields
            // "#FFFFFFFF" and maps to "White", while a color outside the five presets, such as
            // "#FF000000", yields an empty string.
            switch (brush.Color.ToString())
            {
                case DarkHex: return "Dark";
                case DarkGrayHex: return "Dark Gray";
                case GrayHex: return "Gray";
                case LightGrayHex: return "Light Gray";
                case WhiteHex: return "White";
                default: return string.Empty;
            }
        }
    }
}
