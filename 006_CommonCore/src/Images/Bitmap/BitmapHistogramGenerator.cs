/*
 * Wraps histogram bitmaps from a HistogramImages set into image controls for two interface
 * families at once: the public methods serve the unqualified interfaces and the explicit ones
 * serve the Base interfaces, and both share the same lookup switches. A missing bitmap, or a
 * missing image set, gives a null control rather than an empty one.
 */
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Images;

namespace Common.Core.Images.Bitmap
{
    /// <summary>
    /// Hands out the histogram bitmaps drawn by the engine; without images every histogram is null.
    /// </summary>
    public class BitmapHistogramGenerator : IHistogramGenerator, Base.IHistogramGenerator
    {
        private readonly HistogramImages _images;

        public BitmapHistogramGenerator(HistogramImages images)
        {
            _images = images;
        }

        public IImageControl CreateHistogram(HistogramEnum histogramType)
        {
            return CreateControl(GetHistogram(histogramType));
        }

        public IImageControl CreateCurvesHistogram(HistogramEnum histogramType)
        {
            return CreateControl(GetCurvesHistogram(histogramType));
        }

        /// <summary>
        /// Only a BitmapImageControl is refreshed; any other control is left untouched, and a
        /// missing bitmap sets its Source to null.
        /// </summary>
        public void UpdateHistogram(IImageControl histogram, HistogramEnum histogramType)
        {
            if (histogram is BitmapImageControl bitmapImageControl)
            {
                bitmapImageControl.Source = GetHistogram(histogramType);
            }
        }

        /// <summary>
        /// Gives the same result as the public method, returned through the Base interface.
        /// </summary>
        Base.IImageControl Base.IHistogramGenerator.CreateHistogram(HistogramEnum histogramType)
        {
            return CreateControl(GetHistogram(histogramType));
        }

        Base.IImageControl Base.IHistogramGenerator.CreateCurvesHistogram(HistogramEnum histogramType)
        {
            return CreateControl(GetCurvesHistogram(histogramType));
        }

        private static BitmapImageControl CreateControl(BitmapSource source)
        {
            // Null in, null out, so callers of both Create methods must expect null.
            return source == null ? null : new BitmapImageControl(source);
        }

        private BitmapSource GetHistogram(HistogramEnum histogramType)
        {
            switch (histogramType)
            {
                case HistogramEnum.Red:
                    return _images?.HistogramRed;
                case HistogramEnum.Green:
                    return _images?.HistogramGreen;
                case HistogramEnum.Blue:
                    return _images?.HistogramBlue;
                case HistogramEnum.Gray:
                    return _images?.HistogramGray;
                // Every other histogram type falls to the mix histogram.
                default:
                    return _images?.HistogramMix;
            }
        }

        private BitmapSource GetCurvesHistogram(HistogramEnum histogramType)
        {
            switch (histogramType)
            {
                case HistogramEnum.Red:
                    return _images?.HistogramCurvesRed;
                case HistogramEnum.Green:
                    return _images?.HistogramCurvesGreen;
                case HistogramEnum.Blue:
                    return _images?.HistogramCurvesBlue;
                // The curves set has no mix image: every type other than Red, Green or Blue, Gray
                // included, gets the gray curves histogram.
                default:
                    return _images?.HistogramCurvesGray;
            }
        }
    }
}
