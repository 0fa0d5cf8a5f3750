/*
 * Runs a linear-gradient mask tool over an image document. NavigateTo binds a document and
 * subscribes to render and aggregator events, and NavigateFrom tears this down. In between, the UI
 * pushes center, angle and blend distance into a shared settings object, and calls
 * PreviewGradient, ApplyGradient, SaveGradient or CancelGradient to drive a brush through
 * IBrushService. Four flags record whether a brush exists, a stroke is open, the result was
 * applied and the gradient was edited. Every mask change ends in UpdateLayerMask so the masks
 * service redraws it. Layout or history changes save the gradient and rebuild the brush.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows;
using Common.Core.DataModels;
using static Common.Core.Events.DocumentEvents;
using static Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Core.Models.Image;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using Prism.Events;

namespace Common.LinearGradient.Models
{
    /// <summary>
    /// Implements IBrushModel by forwarding gradient edits to the brush service. It passes
    /// render-manager notifications on to the view through its own events, filtering out stale
    /// ones.
    /// </summary>
    public class LinearGradientModel : IBrushModel
    {
        #region Members

        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private readonly IBrushService _brushService;

        protected readonly IEventAggregator _eventAggregator;
        private IImageDocument _imageDocument;

        public event Action CurrentLayoutChanged;
        public Action<double> ImageRotateAngleChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> PartImageCurrentChanged;
        public event Action<System.Windows.Size> ImageSizeChanged;

        /// <summary>
        /// Visible rectangle of the last accepted full-image update; part updates are only
        /// forwarded when they match it.
        /// </summary>
        private Rectangle _currentImageRect;
        private LinearGradientSettingWrapper _gradientSettings;
        /// <summary>
        /// _isInited is true between InitBrush and CleanBrush; _isApplied is true once SaveGradient
        /// committed, so CleanBrush skips cancelling.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// Set by the first PreviewGradient; SetSubtractMode, SetMaskInvert and ApplyGradient do
        /// nothing while it is false.
        /// </summary>
        private bool _isStrokeStarted;
        private bool _isApplied;
        private bool _isGradientChanged;
        /// <summary>
        /// Guards the aggregator handlers; NavigateFrom sets it before unsubscribing so late events
        /// are ignored.
        /// </summary>
        private bool _isUnsubscribedFromEvents;
        private System.Windows.Size _imagesGridSize;
        /// <summary>
        /// Kept so NavigateFrom can unsubscribe exactly the handlers NavigateTo added.
        /// </summary>
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;
        #endregion

        #region Constructors

        public LinearGradientModel(IRenderManager renderManager,
            ILayersManager layersManager, IBrushService brushService)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _brushService = brushService.OrThrowIfNull(nameof(brushService));
            // The aggregator comes from a global container rather than the constructor, so every
            // instance shares the same event bus.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _gradientSettings = new LinearGradientSettingWrapper();
        }

        #endregion

        #region Methods

        #region Public
        /// <summary>
        /// Render-manager events and toolbar states are set even when document is null; aggregator
        /// subscriptions, fresh settings and the brush only follow for a non-null document.
        /// </summary>
        public void NavigateTo(IImageDocument document)
        {
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            // Disables zoom and compare and enables quick compare while this tool is active.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

            _imageDocument = document;

            if (_imageDocument != null)
            {
                _isUnsubscribedFromEvents = false;
                _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread, false);
                _historyStepChangingSubcriptionToken = _eventAggregator.GetEvent<CurrentStepChanging>().Subscribe(OnCurrentHistoryStepChanging, ThreadOption.UIThread, false);

                // берем настройку subtractMode из предыдущего градиента, ибо пользователь переключается между градиентами сам
                bool isSubtractPrev = _gradientSettings.DoSubtract;
                _gradientSettings = new LinearGradientSettingWrapper { DoSubtract = isSubtractPrev };
                // Sets the current layout again before InitBrush, which reads CurrentLayout to
                // create the brush controller.
                ReSelectCurrentLayout();
                InitBrush();
            }
        }

        /// <summary>
        /// Order matters: render the current state if an edit is pending, then commit it, free the
        /// brush and stop mask reception, and only then drop the document reference that those
        /// calls need.
        /// </summary>
        public void NavigateFrom()
        {
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;

            if (_imageDocument == null) { return; }

            // если вышли принудительно без применения
            if (_isGradientChanged)
            {
                try
                {
                    // The render is skipped when the document has no token or its token is already
                    // cancelled; any exception is logged as a warning so teardown continues.
                    CancellationToken? cancellationToken = _imageDocument?.CancellationToken;
                    if (cancellationToken != null && !cancellationToken.Value.IsCancellationRequested)
                    {
                        _layersManager?.ForceRenderCurrentState(_imageDocument, cancellationToken.Value);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            }

            SaveGradient();
            CleanBrush();
            StopReceiveMask();

            // This check is still true here because the earlier null case returned.
            if (_imageDocument != null)
            {
                _isUnsubscribedFromEvents = true;
                _imageDocument = null;
                
                _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
                _eventAggregator.GetEvent<CurrentStepChanging>().Unsubscribe(_historyStepChangingSubcriptionToken);
            }
            
        }

        private void RaiseCurrentLayoutChanged() =>
            CurrentLayoutChanged?.Invoke();

        /// <summary>
        /// Caches the grid size and raises ImageSizeChanged only when it differs. The cache updates
        /// even with no document, when the event is suppressed.
        /// </summary>
        public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            if (imageStateInfo.ImagesGridSize != _imagesGridSize)
            {
                _imagesGridSize = imageStateInfo.ImagesGridSize;
                RaiseImageSizeChanged();
            }
        }

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary == null || _imageDocument?.ImageStorage == null) { return; }
            // если размер блока на экране отличается от размера блока текущей картинки - это значит СТО еще не доехало
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect) { return; }

            // Stored so OnImageCurrentPartChanged can tell whether a part update belongs to the
            // frame now shown.
            _currentImageRect = imageVary.ProcessedRect;

            RaiseImageCurrentChanged(imageVary);
        }

        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null || _imageDocument?.ImageStorage == null) { return; }

            System.Drawing.Size zoomImageSize = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();
            // Maps the update rectangle into the flipped or rotated view, treating a missing
            // flip/rotate info as identity orientation.
            Rectangle visualUpdateRect = MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect, zoomImageSize, _imageDocument.ImageStorage.FlipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.Identity);
            // Drops parts that fall outside the zoomed image. For an 800x600 zoom size, a rect at
            // Left 700 with Width 200 ends at 900 and is ignored.
            if (zoomImageSize.Width < visualUpdateRect.Left + visualUpdateRect.Width ||
                zoomImageSize.Height < visualUpdateRect.Top + visualUpdateRect.Height ||
                visualUpdateRect.Left < 0 || visualUpdateRect.Top < 0)
            { return; }

            // отображаем только когда актуальные для видимой области блоки
            if (_currentImageRect == imageVary.ProcessedRect)
            {
                PartImageCurrentChanged?.Invoke(imageVary);
            }
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary) =>
            ImageCurrentChanged?.Invoke(imageVary);

        /// <summary>
        /// Returns without setting _isInited when there is no current layout, so a later CleanBrush
        /// does nothing.
        /// </summary>
        private void InitBrush()
        {
            ILayout layout = _imageDocument?.CurrentLayout;
            if (layout == null) { return; }
            _isInited = true;
            _isApplied = false;
            // Creates the brush controller for the current layout; _isApplied is reset so an
            // uncommitted brush will be cancelled on cleanup.
            _brushService?.CreateMiplBrushController(BrushServiceMode.LinearGradient, _imageDocument, layout, false);
        }

        public void ClearMask(uint layerID)
        {
            // An open stroke is finished before the mask is cleared so the brush holds no pending
            // stroke over the cleared mask.
            if (_isStrokeStarted) { _brushService?.FinishBrush(_imageDocument); }
            _imageDocument.MaskManager.ClearMask(layerID);
            _isApplied = false;
            _isStrokeStarted = false;
            UpdateLayerMask(layerID);
        }

        public void SetSubtractMode(bool isSubtract)
        {
            if (_isStrokeStarted)
            {
                _gradientSettings.DoSubtract = isSubtract;
                // Reapplies the existing settings with the new mode at once, passing false like
                // ApplyGradient rather than true like PreviewGradient.
                _brushService?.ApplyLinearGradient(_imageDocument, _gradientSettings, false);
                UpdateLayerMask(_brushService.IDLayer);
            }
        }

        /// <summary>
        /// Turns the gradient by half a turn, which swaps its masked and clear sides; like the
        /// subtract mode, only while a stroke is open.
        /// </summary>
        public void SetMaskInvert()
        {
            if (_isStrokeStarted)
            {
                // Adds pi to the stored angle, e.g. 0.5 rad becomes about 3.64 rad; repeating it
                // returns to the same direction.
                _gradientSettings.RotationRadians += (float)Math.PI;
                _brushService?.ApplyLinearGradient(_imageDocument, _gradientSettings, false);
                UpdateLayerMask(_brushService.IDLayer);
            }
        }

        public System.Windows.Size GetImageSize()
        {
            return _imagesGridSize;
        }

        /// <summary>
        /// Re-runs NavigateTo with whatever document is currently held.
        /// </summary>
        public void OnNavigateTo()
        {
            NavigateTo(_imageDocument);
        }

        public void OnNavigateFrom(NavigationToViewEnum destinationMode)
        {
            NavigateFrom();
        }

        public void StartReceiveMask()
        {
            _brushService?.StartReceiveMask(_imageDocument);
        }

        public void StopReceiveMask()
        {
            _brushService?.StopReceiveMask(_imageDocument);
        }

        /// <summary>
        /// This setter and the two below only change the shared settings; nothing is drawn until
        /// the next PreviewGradient, ApplyGradient or mode change.
        /// </summary>
        public void UpdateCenterPoint(System.Windows.Point centerPoint)
        {
            _gradientSettings.CenterPoint = centerPoint;
        }

        public void UpdateAngleRadians(double angleRadians)
        {
            // Narrowed to float because the settings store single precision.
            _gradientSettings.RotationRadians = (float) angleRadians;
        }

        public void UpdateBlendDistance(double blendDistance)
        {
            _gradientSettings.BlendDistance = (float) blendDistance;
        }

        /// <summary>
        /// The first call opens a stroke by starting the brush asynchronously without awaiting it;
        /// every call then applies the gradient with the preview argument true.
        /// </summary>
        public void PreviewGradient()
        {
            if (_imageDocument != null)
            {
                if (!_isStrokeStarted)
                {
                    _isStrokeStarted = true;
                    _brushService?.StartBrushAsync(_imageDocument);
                }
                _brushService?.ApplyLinearGradient(_imageDocument, _gradientSettings, true);
            }
        }

        /// <summary>
        /// Needs an open stroke; unlike PreviewGradient it also asks the masks service to refresh
        /// the brush layer.
        /// </summary>
        public void ApplyGradient()
        {
            if (_isStrokeStarted && _brushService != null)
            {
                _brushService.ApplyLinearGradient(_imageDocument, _gradientSettings, false);
                UpdateLayerMask(_brushService.IDLayer);
            }
        }

        /// <summary>
        /// отмена текущего градиента
        /// </summary>
        /// in contrast to SaveGradient, cleans used brush 
        public void CancelGradient()
        {
            // Resets the stroke and applied flags so a later CleanBrush will cancel again if
            // needed; it does not clear _isGradientChanged.
            if (_brushService != null)
            {
                _brushService.CancelBrush(_imageDocument);
                _isApplied = false;
                _isStrokeStarted = false;
                UpdateLayerMask(_brushService.IDLayer);
            }
        }

        public void SetGradientChanged(bool isGradientChanged)
        {
            _isGradientChanged = isGradientChanged;
        }

        /// <summary>
        /// Commits the open stroke. _isGradientChanged is never reset here, so later calls keep
        /// committing until SetGradientChanged(false) is called.
        /// </summary>
        public void SaveGradient(bool isSaveHistory = true)
        {
            try
            {
                if (!_isGradientChanged) { return; }

                IImageDocument imageDocument = _imageDocument;
                IBrushService brushService = _brushService;
                if (brushService == null || imageDocument == null) { return; }

                // Marked applied before finishing so CleanBrush will not cancel the committed
                // stroke.
                _isApplied = true;
                _isStrokeStarted = false;

                brushService.FinishBrush(imageDocument);
                // With false, as on a history step change, the brush is finished but no mask
                // refresh or gradient history entry is made.
                if (isSaveHistory)
                {
                    UpdateLayerMask(brushService.IDLayer);
                    brushService.SaveLinearGradient(imageDocument);
                }
            }
            catch (OperationCanceledException) { }
        }

        /// <summary>
        /// Cancels only unapplied work, then frees brush resources; guarded by _isInited so a
        /// second call does nothing.
        /// </summary>
        private void CleanBrush()
        {
            if (_isInited)
            {
                if (!_isApplied) { _brushService?.CancelBrush(_imageDocument); }
                _isInited = false;
                _isStrokeStarted = false;
                _brushService?.FreeResources(_imageDocument);
            }
        }

        private void RaiseImageSizeChanged()
        {
            if (_imageDocument != null)
                ImageSizeChanged?.Invoke(_imagesGridSize);
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            // по непонятной причине пришел ивент об изменении слоя, когда еще не был вызван Unsubscribed
            if (_isUnsubscribedFromEvents) { return; }

            // Commits pending work against the old layout before the brush is rebuilt for the new
            // one.
            SaveGradient();
            ReinitBrush();
            RaiseCurrentLayoutChanged();
        }

        private void OnCurrentHistoryStepChanging()
        {
            // по непонятной причине пришел ивент об изменении истории, когда еще не был вызван Unsubscribed
            if (_isUnsubscribedFromEvents) { return; }

            // Finishes the brush without saving a history entry while the history step is
            // changing.
            SaveGradient(false);
            ReinitBrush();
            RaiseCurrentLayoutChanged();
        }

        /// <summary>
        /// Cleanup must come first because InitBrush sets _isInited, which CleanBrush would
        /// otherwise act on.
        /// </summary>
        private void ReinitBrush()
        {
            CleanBrush();
            InitBrush();
        }

        /// <summary>
        /// Asks the document's masks service to redraw the given layer's mask; does nothing if the
        /// document or service is null.
        /// </summary>
        private void UpdateLayerMask(uint layerID)
        {
            _imageDocument?.MasksService?.MaskUpdate(_imageDocument, layerID);
        }

        public void InvertMask(uint layerID)
        {
            _imageDocument.MaskManager.InvertMask(layerID);
            UpdateLayerMask(layerID);
        }

        public void FillMask(uint layerID)
        {
            _imageDocument.MaskManager.FillMask(layerID);
            UpdateLayerMask(layerID);
        }

        /// <summary>
        /// Copying leaves the mask unchanged, so no refresh follows, unlike the other mask
        /// operations.
        /// </summary>
        public void CopyMask(uint layerID)
        {
            _imageDocument.MaskManager.CopyMask(layerID);
        }

        public void PasteMask(uint layerID)
        {
            _imageDocument.MaskManager.PasteMask(layerID);
            UpdateLayerMask(layerID);
        }

        #endregion

        /// <summary>
        /// Passes the current layout's ID back to the layers manager, so the document's current
        /// layout is set again when the tool opens.
        /// </summary>
        private void ReSelectCurrentLayout()
        {
            ILayout currentLayout = _imageDocument?.CurrentLayout;
            if (currentLayout != null)
            {
                _layersManager?.SetCurrentLayout(_imageDocument, currentLayout.ID);
            }
        }
        #endregion
    }
}
