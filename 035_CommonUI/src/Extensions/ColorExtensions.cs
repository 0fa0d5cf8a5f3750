/*
 * Computes the hue, saturation and brightness of a WPF Color in the HSL model. Each method
 * rescales R, G and B from 0–255 to 0–1 on its own, finds their maximum and minimum, and ignores
 * alpha.
 */
using System.Windows.Media;

namespace Common.UI.Extensions;

public static class ColorExtensions
{
    public static float GetHue(this Color color)
    {
        // Greys have no hue and would make delta zero below, so they return 0 early; black, white
        // and (128,128,128) all give 0.
        if (color.R == color.G && color.G == color.B)
        {
            return 0;
        }

        float h;
        float r = (color.R / 255.0f);
        float g = (color.G / 255.0f);
        float b = (color.B / 255.0f);

        var max = r;
        var min = r;

        if (g > max)
        {
            max = g;
        }

        if (b > max)
        {
            max = b;
        }

        if (g < min)
        {
            min = g;
        }

        if (b < min)
        {
            min = b;
        }

        var delta = max - min;

        if (r == max)
        {
            h = (g - b) / delta;
        }
        else if (g == max)
        {
            h = 2 + (b - r) / delta;
        }
        else if (b == max)
        {
            h = 4 + (r - g) / delta;
        }
        else
        {
            h = 0;
        }

        // The sector value becomes degrees and negatives wrap: (255,0,128) gives (0 - 0.502) / 1 =
        // -0.502, times 60 about -30.1, plus 360 about 329.9.
        h *= 60;
        if (h < 0)
        {
            h += 360;
        }

        return h;
    }

    public static float GetSaturation(this Color color)
    {
        float r = (color.R / 255.0f);
        float g = (color.G / 255.0f);
        float b = (color.B / 255.0f);

        var max = r;
        var min = r;

        float h = 0.0f;

        if (g > max)
        {
            max = g;
        }

        if (b > max)
        {
            max = b;
        }

        if (g < min)
        {
            min = g;
        }

        if (b < min)
        {
            min = b;
        }

        if (max != min)
        {
            // Lightness picks the formula: (255,128,128) has max 1, min 0.502, lightness 0.751, so
            // saturation is 0.498 / (2 - 1.502) = 1; greys keep 0.
            if ((max + min) / 2 <= 0.5)
            {
                h = (max - min) / (max + min);
            }
            else
            {
                h = (max - min) / (2 - max - min);
            }
        }

        return h;
    }

    public static float GetBrightness(this Color color)
    {
        float r = (color.R / 255.0f);
        float g = (color.G / 255.0f);
        float b = (color.B / 255.0f);

        var max = r;
        var min = r;

        if (g > max)
        {
            max = g;
        }

        if (b > max)
        {
            max = b;
        }

        if (g < min)
        {
            min = g;
        }

        if (b < min)
        {
            min = b;
        }

        // Returns HSL lightness, the midpoint of max and min rather than the largest channel, so
        // (255,0,0) gives 0.5.
        return (max + min) / 2;
    }
}
