/*
 * Returns a Rect at the origin sized to the image, from the bound values ROI flag, weight, image
 * width and image height in that order. When the ROI flag is set, the Rect is weight wide and
 * image-height tall.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.ImageView.Converters;

public class RectZoomConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null)
        {
            return new Rect();
        }

        var roi = (bool)values[0];
        var weight = (double)values[1];
        var actualWidthImage = (double)values[2];
        var actualHeightImage = (double)values[3];

        if (!roi)
        {
            return new Rect(0, 0, actualWidthImage, actualHeightImage);
        }

        // Negative sizes would make the Rect constructor throw, so they yield an empty Rect
        // instead.
        return weight < 0 || actualHeightImage < 0
            ? new Rect()
            : new Rect(0, 0, weight, actualHeightImage);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
