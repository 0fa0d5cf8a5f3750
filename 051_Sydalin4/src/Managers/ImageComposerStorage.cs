// Plain stand-in for the image engine's composer storage: the composer is the engine's (a renderer,
// not rebuilt here), so this storage holds none. CurrentImageComposer stays null, which its callers
// guard on, no image counts as loaded and no preview is made.
using System;
using System.Threading.Tasks;
using Common.ImageProcessing;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Events;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Managers;

namespace Sydalin4.Managers
{
    /// <summary>
    /// Every member returns a fixed empty result or does nothing. RaiseReinitComposerEvents is the
    /// only place an event is raised, so handlers of the other events declared below are never
    /// called from here.
    /// </summary>
    public class ImageComposerStorage : IImageComposerStorage
    {
        public event Action<RenderImageArgs> ImageDataChanged;
        public event Action<IImageHistogram> HistogramChanged;
        public event Action<ICommonImageInfo> DepthMaskChanged;
        public event Action<RenderImageArgs> ImageZoomDataChanged;
        public event Action<IImageComposer> ComposerChanged;
        public event Action ComposerLoading;
        public event Action<bool> ComposerInit;
        public event Action ComposerRedisplayed;
        public event Action PresetRendered;
        public event Action<IImageComposer> ComposerCleaning;
        public event Action<string> ComposerCleaned;
        public event Action ComposerReinit;
        public event Action LayerReseted;
        public event Action CurrentEditChanged;
        public event Action<CurrentLayerChangedEventArgs> CurrentLayerChanged;
        public event Action<string> LayerDisabled;
        public event Action<string> LayerEnabled;
        public event Action<PresetInfo> PresetCreated;
        public event Action PresetApplied;
        public event Action<ProcessingStatusEnum, string> PresetApplyingStatusChanged;
        public event Action<string> EditResurrect;
        public event Action<string> EditRemoved;
        public event Action CropChanged;

        public IImageComposer CurrentImageComposer => null;

        /// <summary>
        /// Null like the composer, so callers get neither a composer nor a document id to match
        /// against.
        /// </summary>
        public string CurrentImageDocumentGuid => null;

        /// <summary>
        /// Returns null for every path, size and profile, without reading the file.
        /// </summary>
        public ICommonImageInfo GetPreview(string filePath, StateSettings stateSettings, IntSize size, string colorProfileFile) => null;

        /// <summary>
        /// The catalog paths and cache manager are ignored, and ComposerReinit is not raised here;
        /// that comes only from RaiseReinitComposerEvents.
        /// </summary>
        public void ReinitComposer(IDAMCatalogPathsProvider catalogPathsProvider, ICacheManager cacheManager)
        {
        }

        /// <summary>
        /// Nothing is cleaned or saved whatever isNeedSaveLastState says, and neither
        /// ComposerCleaning nor ComposerCleaned is raised.
        /// </summary>
        public void CleanCurrentComposer(bool isNeedSaveLastState)
        {
        }

        public bool IsCurrentImageLoaded() => false;

        /// <summary>
        /// Already completed, so code awaiting the shutdown goes on at once.
        /// </summary>
        public Task ShutdownAsync() => Task.CompletedTask;

        /// <summary>
        /// With no subscriber the null-conditional call does nothing; otherwise subscribers hear of
        /// a reinit although no composer changed.
        /// </summary>
        public void RaiseReinitComposerEvents() => ComposerReinit?.Invoke();
    }
}
