/*
 * Both CreateHistogramGenerator overloads build a fresh HistogramWrapper, let it compute the
 * histograms of a decoded frame or an engine image, and wrap the result in a
 * BitmapHistogramGenerator. The wrapper reads the colours from the current processing settings on
 * every call, so a change of settings applies to the next generator made.
 */
using System.Windows.Media.Imaging;
using Common.Core.Images.Base;
using Common.Core.Images.Bitmap;
using Common.Core.MiplModels;
using Common.Infrastructure.Interfaces;
using MiplWrapper;

namespace Common.Core.Images
{
    /// <summary>
    /// Draws the histograms of an image through the engine in the colours of the processing settings.
    /// </summary>
    public class HistogramGeneratorFactory : IHistogramGeneratorFactory
    {
        private readonly IResultFactory _resultFactory;
        private readonly IConvertImageHelper _convertImageHelper;
        private readonly IAppSettings _appSettings;

        public HistogramGeneratorFactory(IResultFactory resultFactory, IConvertImageHelper convertImageHelper, IAppSettings appSettings)
        {
            _resultFactory = resultFactory;
            _convertImageHelper = convertImageHelper;
            _appSettings = appSettings;
        }

        public IHistogramGenerator CreateHistogramGenerator(BitmapFrame result)
        {
            return new BitmapHistogramGenerator(CreateWrapper().GenerateHistograms(result));
        }

        public IHistogramGenerator CreateHistogramGenerator(IMiplImage miplImage)
        {
            return new BitmapHistogramGenerator(CreateWrapper().GenerateHistograms(miplImage));
        }

        private HistogramWrapper CreateWrapper()
        {
            var settings = _appSettings?.ProcessingSettings;
            // With no settings, or no histogram background set, the background is transparent; the
            // curves background then falls back to that histogram background.
            var background = settings?.HistogramBackground ?? System.Windows.Media.Colors.Transparent;
            var curvesBackground = settings?.CurvesBackground ?? background;
            return new HistogramWrapper(_resultFactory, _convertImageHelper, ToDrawingColor(background), ToDrawingColor(curvesBackground));
        }

        private static System.Drawing.Color ToDrawingColor(System.Windows.Media.Color color)
        {
            // Copies all four channels byte for byte, alpha first, so transparency carries over to
            // the drawing colour.
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
