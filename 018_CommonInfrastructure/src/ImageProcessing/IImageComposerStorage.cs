/*
 * Holds the current image composer and its document guid, and announces its life cycle through
 * events. These events cover loading, init with an XMP-loaded flag, redisplay, cleaning and
 * cleaned, reinit, and layer, edit, preset and crop changes, along with render, histogram,
 * depth-mask and zoom data. Callers can get a preview for a file path with given state settings,
 * size and color profile. They can also reinit with new catalog paths and a cache manager, clean
 * the current composer while optionally saving its last state, and shut down asynchronously.
 */
using Common.ImageProcessing;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.ImageProcessing.Composer;

namespace Common.Infrastructure.ImageProcessing;

public interface IImageComposerStorage
{
    event Action<RenderImageArgs> ImageDataChanged;
    event Action<IImageHistogram> HistogramChanged;
    event Action<ICommonImageInfo> DepthMaskChanged;
    event Action<RenderImageArgs> ImageZoomDataChanged;
    event Action<IImageComposer> ComposerChanged;

    event Action ComposerLoading;
    event Action<bool /*isXMPLoaded*/> ComposerInit;
    event Action ComposerRedisplayed;
    event Action PresetRendered;
    event Action<IImageComposer> ComposerCleaning;
    event Action<string> ComposerCleaned;

    event Action ComposerReinit;
    event Action LayerReseted;
    event Action CurrentEditChanged;
    event Action<CurrentLayerChangedEventArgs> CurrentLayerChanged;
    event Action<string> LayerDisabled;
    event Action<string> LayerEnabled;
    event Action<PresetInfo> PresetCreated;
    event Action PresetApplied;
    event Action<ProcessingStatusEnum, string> PresetApplyingStatusChanged;
    event Action<string> EditResurrect;
    event Action<string> EditRemoved;
    event Action CropChanged;
    IImageComposer CurrentImageComposer { get; }
    string CurrentImageDocumentGuid { get; }

    ICommonImageInfo GetPreview(string filePath, StateSettings stateSettings, IntSize size, string colorProfileFile);
    void ReinitComposer(IDAMCatalogPathsProvider catalogPathsProvider, ICacheManager cacheManager);
    void CleanCurrentComposer(bool isNeedSaveLastState);
    bool IsCurrentImageLoaded();
    Task ShutdownAsync();
    void RaiseReinitComposerEvents();
}
