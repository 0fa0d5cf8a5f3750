/*
 * Builds a Rect at the origin from eight bound values, in this order: Viewbox, ROI flag, weight,
 * horizontal scroll offset, scale, ZoomModeEnum, Image and the other container's width. In Scale
 * mode the size comes from the image scaled by scale; otherwise it comes from the Viewbox. When
 * the ROI flag is set, the width comes from weight instead.
 */
using Common.Infrastructure.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Common.ImageView.Converters;

public class RectConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null)
        {
            return new Rect();
        }

        var viewBox = values[0] as Viewbox;
        var roi = (bool)values[1];
        var weight = (double)values[2];
        var horScrollTo = (double)values[3];
        var scale = (double)values[4];
        var mode = (ZoomModeEnum)values[5];
        var image = values[6] as Image;
        var otherConatinerWidth = (double)values[7];
        var height = image!.ActualHeight;

        if (mode == ZoomModeEnum.Scale)
        {
            if (!roi)
            {
                return new Rect(0, 0, image.ActualWidth * scale, image.ActualHeight * scale);
            }

            if ((viewBox!.ActualWidth * scale) >= otherConatinerWidth)
            {
                // For example, an image width of 400, scale 2, other width 600, scroll 50 and
                // weight 100 give (800 - 600) / 2 - 50 * 2 + 100 = 100.
                weight = (image.ActualWidth * scale - otherConatinerWidth) / 2 -
                         horScrollTo * scale + weight;
            }

            height *= scale;
            // Rect throws on a negative width, which the adjusted weight can reach, so the catch
            // falls back to an empty Rect.
            try
            {
                return new Rect(0, 0, weight, height);
            }
            catch
            {
                return new Rect();
            }
        }

        if (!roi)
        {
            return new Rect(0, 0, viewBox!.ActualWidth, viewBox.ActualHeight);
        }

        return new Rect(0, 0, weight, viewBox!.ActualHeight * scale);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
