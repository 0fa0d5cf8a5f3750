/*
 * Creates histogram image controls for a histogram type, including a curves variant, and refreshes
 * an existing control in place.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Images
{
    public interface IHistogramGenerator
    {
        IImageControl CreateHistogram(HistogramEnum histogramType);

        IImageControl CreateCurvesHistogram(HistogramEnum histogramType);

        void UpdateHistogram(IImageControl histogram, HistogramEnum histogramType);
    }
}
