/*
 * Histogram channels. The single channels are the bits 1, 2, 4 and 8, and None is 0. Without a
 * Flags attribute, combined values that match no member print as plain numbers.
 */
namespace Common.Infrastructure.Enums
{
    public enum HistogramEnum
    {
        HistogramTypeRed = 1,
        HistogramTypeGreen = 2,
        HistogramTypeBlue = 4,
        HistogramTypeGray = 8,
        HistogramTypeMix = 23,
        Red = HistogramTypeRed,
        Blue = HistogramTypeBlue,
        Green = HistogramTypeGreen,
        Luminance = HistogramTypeGray,
        None = 0,
        Gray = HistogramTypeGray,
    }
}
