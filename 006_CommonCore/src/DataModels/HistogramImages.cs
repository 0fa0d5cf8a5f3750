/*
 * Carries nine WPF bitmaps for a histogram view: red, green, blue and gray histograms, matching
 * curve images for each, and a mixed image; it only stores them and has no logic.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels
{
    public class HistogramImages
    {
        public BitmapSource HistogramRed { get; set; }

        public BitmapSource HistogramGreen { get; set; }

        public BitmapSource HistogramBlue { get; set; }

        public BitmapSource HistogramGray { get; set; }

        public BitmapSource HistogramCurvesRed { get; set; }

        public BitmapSource HistogramCurvesGreen { get; set; }

        public BitmapSource HistogramCurvesBlue { get; set; }

        public BitmapSource HistogramCurvesGray { get; set; }

        public BitmapSource HistogramMix { get; set; }
    }
}
