/*
 * Turns histogram updates from the image composer storage into a bitmap histogram generator and
 * publishes it through HistogramGeneratorChanged. The curves background colour is read from
 * processing settings once, in the constructor, and used for every generator. When the composer is
 * cleaned, the generator is dropped and null is published.
 */
using Common.Core.Images;
using Common.Core.Images.Bitmap;
using Common.Core.MiplModels;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using MiplWrapper;

namespace Common.Core.Managers;

public class HistogramManager : IHistogramManager
{
    private readonly IImageComposerStorage _composerStorage;

    public HistogramManager(IImageComposerStorage composerStorage, IConvertImageHelper helper, IAppSettings appSettings)
    {
        _composerStorage = composerStorage;
        _convertHelper = helper;
        // The colour is copied into the field here, so later changes to the settings do not reach
        // histograms built afterwards.
        _curvesBackground = appSettings.ProcessingSettings.CurvesBackground;

        var eventAggregator = EventContainer.EventInstance.EventAggregator;
        _composerStorage.HistogramChanged += OnHistogramChanged;
        _composerStorage.ComposerCleaning += OnComposerCleaning;
    }

    private IHistogramGenerator? _histogramGenerator;
    private IConvertImageHelper _convertHelper;
    private System.Windows.Media.Color _curvesBackground;
    public event Action<IHistogramGenerator?>? HistogramGeneratorChanged;

    public IHistogramGenerator? HistogramGenerator => _histogramGenerator;

    public void Dispose()
    {
    }

    private void OnHistogramChanged(IImageHistogram? imageHistogram)
    {
        // The previous generator is replaced before subscribers are told.
        _histogramGenerator = CreateHistogramGenerator(imageHistogram);

        HistogramGeneratorChanged?.Invoke(_histogramGenerator);
    }

    private IHistogramGenerator CreateHistogramGenerator(IImageHistogram? imageHistogram)
    {
        // The WPF colour is converted channel by channel (A, R, G, B) to the System.Drawing colour
        // the wrapper takes.
        var histogramWrapper = new HistogramWrapper(imageHistogram, _convertHelper, System.Drawing.Color.FromArgb(_curvesBackground.A, _curvesBackground.R, _curvesBackground.G, _curvesBackground.B));
        // A null histogram still yields a generator, only one built with null images. Publishing
        // null comes only from OnComposerCleaning.
        var images = imageHistogram != null ? histogramWrapper.GenerateHistograms() : null;

        return new BitmapHistogramGenerator(images);
    }

    private void OnComposerCleaning(IImageComposer obj)
    {
        _histogramGenerator = null;

        HistogramGeneratorChanged?.Invoke(null);
    }
}
