/*
 * Two one-way converters map a crop mode to Visible for six chosen modes and to Collapsed for all
 * others, for binding to a Visibility property. Both share FreeForm, Transposed, FacebookFeed and
 * Square and differ only in their other two modes.
 */
using Common.Infrastructure.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Crop.Converters
{
    public class CropModeToUnderlineVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {           
            // The value is unboxed straight to CropModeEnum, so the binding must supply that enum
            // type.
            var cropMode = (CropModeEnum)value;

            if (cropMode == CropModeEnum.FreeForm
                || cropMode == CropModeEnum.Transposed
                || cropMode == CropModeEnum.FacebookFeed
                || cropMode == CropModeEnum.WidescreenPhoto
                || cropMode == CropModeEnum.Square
                || cropMode == CropModeEnum.SExpressFullHD
                )
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Same rule as the converter above, except that WidescreenPhoto and SExpressFullHD are
    /// replaced by Widescreen and PortraitPhoto. For example, Widescreen gives Visible here and
    /// Collapsed above.
    /// </summary>
    public class L4CropModeToUnderlineVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cropMode = (CropModeEnum)value;

            if (cropMode == CropModeEnum.FreeForm
                || cropMode == CropModeEnum.Transposed
                || cropMode == CropModeEnum.FacebookFeed
                || cropMode == CropModeEnum.Widescreen
                || cropMode == CropModeEnum.Square
                || cropMode == CropModeEnum.PortraitPhoto
            )
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
