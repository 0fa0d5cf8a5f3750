/*
 * Keeps the parameters of a radial-gradient mask (centre, rotation, inner and outer radius, axes
 * aspect ratio, invert) and passes them to the brush service for preview or final apply, then
 * refreshes the affected layer mask. NavigateTo attaches render-manager handlers and aggregator
 * subscriptions, resets the settings, and creates a brush controller for the current layout.
 * NavigateFrom reverses this after rendering and saving any pending change. The flags _isInited,
 * _isStrokeStarted, _isApplied and _isGradientChanged track the brush lifecycle across InitBrush,
 * PreviewGradient, SaveGradient and CleanBrush. Layout changes and history-step changes finish the
 * current gradient and rebuild the brush.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows;
using Common.Core;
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
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;

namespace Common.RadialGradient.Models
{
    public class RadialGradientModel : IRadialModel
    {
        #region Private fields

        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private readonly IBrushService _brushService;

        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set by NavigateTo and cleared by NavigateFrom. The mask methods (ClearMask, InvertMask,
        /// FillMask, CopyMask, PasteMask) dereference it directly, so they may only be called while
        /// a document is active.
        /// </summary>
        private IImageDocument _imageDocument;

        public Action<double> ImageRotateAngleChanged;

        /// <summary>
        /// Processed rect of the last full image update that was accepted; partial updates are
        /// forwarded only when they belong to this same rect.
        /// </summary>
        private Rectangle _currentImageRect;
        RadialGradientSettingWrapper _gradientSettings;

        /// <summary>
        /// True from InitBrush (with a layout present) until CleanBrush; CleanBrush does nothing
        /// while it is false, so calling it twice is harmless.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// Set when PreviewGradient starts the brush; ApplyGradient and SetMaskInvert act only
        /// while it is set.
        /// </summary>
        private bool _isStrokeStarted;
        /// <summary>
        /// Set once SaveGradient finishes the brush; CleanBrush cancels the brush only while this
        /// is still false.
        /// </summary>
        private bool _isApplied;
        /// <summary>
        /// Set only from outside through SetGradientChanged; SaveGradient and the forced render in
        /// NavigateFrom do nothing unless it is true.
        /// </summary>
        private bool _isGradientChanged;
        /// <summary>
        /// Checked by both aggregator handlers so a callback that reaches the UI thread after
        /// NavigateFrom is ignored.
        /// </summary>
        private bool _isUnsubscribedFromEvents;
        /// <summary>
        /// Last grid size reported by the render manager, starting at 0×0; ImageSizeChanged fires
        /// only when the size differs from this value.
        /// </summary>
        private System.Windows.Size _imagesGridSize;

        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;

        #endregion

        #region Events

        public event Action CurrentLayoutChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> PartImageCurrentChanged;
        public event Action<System.Windows.Size> ImageSizeChanged;

        #endregion

        #region Internal properties

        /// <summary>
        /// Reads through the current document, so it is valid only between NavigateTo with a
        /// document and NavigateFrom.
        /// </summary>
        public FlipRotateInfo FlipRotateInfo => _imageDocument.ImageStorage.FlipRotateInfo;

        #endregion

        #region Constructors

        public RadialGradientModel(IRenderManager renderManager,
            ILayersManager layersManager, IBrushService brushService)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _brushService = brushService.OrThrowIfNull(nameof(brushService));

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Replaced in NavigateTo, which keeps only DoInvert from this instance.
            _gradientSettings = new RadialGradientSettingWrapper();
        }

        #endregion

        #region IModel impementation

        public void NavigateTo(IImageDocument document)
        {
            // These handlers are attached even when the document is null, and NavigateFrom always
            // detaches them.
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            // Toolbar state for this tool: zoom and compare are disabled, quick compare is
            // enabled.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

            _imageDocument = document;
            if (_imageDocument != null)
            {
                // Cleared before subscribing, so the new handlers are not short-circuited by a
                // flag left over from the previous NavigateFrom.
                _isUnsubscribedFromEvents = false;

                // The tokens are kept so NavigateFrom can unsubscribe; false requests a weak
                // reference to the handler in Prism.
                _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(
                    OnCurrentLayoutChanged, ThreadOption.UIThread, false);

                _historyStepChangingSubcriptionToken = _eventAggregator.GetEvent<CurrentStepChanging>().Subscribe(
                    OnCurrentHistoryStepChanging, ThreadOption.UIThread, false);

                // Only the invert choice survives a new visit; every other gradient parameter
                // returns to the wrapper's defaults.
                bool doInvert = _gradientSettings.DoInvert;
                _gradientSettings = new RadialGradientSettingWrapper();
                _gradientSettings.DoInvert = doInvert;

                // The document's current layout is set again through the layers manager before the
                // brush controller is built for that layout.
                ReSelectCurrentLayout();
                InitBrush();
            }
        }

        public void NavigateFrom()
        {
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;

            // The forced render happens only when the gradient has pending changes and the
            // document's token is not cancelled. Any exception is logged as a warning, so leaving
            // the tool continues.
            if (_isGradientChanged)
            {
                try
                {
                    CancellationToken? cancellationToken = _imageDocument?.CancellationToken;
                    if (cancellationToken != null && !cancellationToken.Value.IsCancellationRequested)
                    {
                        if (_imageDocument != null) _layersManager?.ForceRenderCurrentState(_imageDocument, cancellationToken.Value);
                    }
                }
                catch (Exception e)
                {
                    Log.Warning(e);
                }
            }

            // Runs before CleanBrush: a changed gradient is finished and marked applied here, so
            // CleanBrush then frees resources without cancelling it.
            SaveGradient();

            CleanBrush();
            StopReceiveMask();

            if (_imageDocument != null)
            {
                // The flag is raised before the document is dropped, so the handlers bail out even
                // if a delivery is already queued.
                _isUnsubscribedFromEvents = true;

                _imageDocument = null;

                _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
                _eventAggregator.GetEvent<CurrentStepChanging>().Unsubscribe(_historyStepChangingSubcriptionToken);
            }
        }

        #endregion

        #region Local routed event Raise<EventName>

        private void RaiseCurrentLayoutChanged()
        {
            CurrentLayoutChanged?.Invoke();
        }

        #endregion

        #region Private event handlers

        public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            // Example: a size of 800×600 repeated raises nothing; a change to 1024×768 stores the
            // new size and raises ImageSizeChanged, but only if a document is set.
            if (imageStateInfo.ImagesGridSize != _imagesGridSize)
            {
                _imagesGridSize = imageStateInfo.ImagesGridSize;

                RaiseImageSizeChanged();
            }
        }

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary == null) return;
            if (_imageDocument?.ImageStorage == null) return;

            // Check rect before update image i.e. if rect is wrong don't update
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect) return;

            // Remembered so that later partial updates can be matched against this full update.
            _currentImageRect = imageVary.ProcessedRect;

            RaiseImageCurrentChanged(imageVary);
        }

        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null) return;
            if (_imageDocument == null) return;

            System.Drawing.Size imageSize = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();

            // Converts the update rect into visual coordinates using the image's flip and rotate
            // orientation, so it can be bounds-checked against the zoomed size.
            Rectangle visualUpdateRect = MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect,
                imageSize, _imageDocument.ImageStorage.FlipRotateInfo.GetImageOrientation());

            // Drops parts that reach past the zoomed image. Example: with a width of 1000, a rect
            // at Left 900 with Width 200 ends at 1100 and is ignored.
            if (imageSize.Width < visualUpdateRect.Left + visualUpdateRect.Width ||
                imageSize.Height < visualUpdateRect.Top + visualUpdateRect.Height)
            {
                return;
            }

            if (visualUpdateRect.Left < 0 || visualUpdateRect.Top < 0)
            {
                return;
            }

            // Forwards a part only if it belongs to the last full image update accepted by
            // OnImageCurrentChanged.
            if (_currentImageRect == imageVary.ProcessedRect)
            {
                PartImageCurrentChanged?.Invoke(imageVary);
            }
        }

        #endregion

        #region Local routed event Raise<EventName>

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// With no current layout nothing happens and _isInited stays false. Otherwise the new
        /// brush starts out counted as not applied.
        /// </summary>
        private void InitBrush()
        {
            ILayout currentLayout = _imageDocument?.CurrentLayout;
            if (currentLayout != null)
            {
                _isInited = true;
                _isApplied = false;
                _brushService?.CreateMiplBrushController(BrushServiceMode.RadialGradient, _imageDocument, currentLayout, false);
            }
        }

        public void ClearMask(uint layerID)
        {
            // An open stroke is finished first so the brush is not left mid-stroke. The flags are
            // then reset, so the next preview starts a fresh stroke.
            if (_isStrokeStarted)
            {
                _brushService?.FinishBrush(_imageDocument);
            }

            _imageDocument.MaskManager.ClearMask(layerID);
            _isApplied = false;
            _isStrokeStarted = false;
            UpdateLayerMask(layerID);
        }

        public void SetMaskInvert(bool isInvert)
        {
            // Without an active stroke the requested value is not stored and nothing is rendered.
            if (_isStrokeStarted)
            {
                _gradientSettings.DoInvert = isInvert;
                _brushService?.ApplyRadialGradient(_imageDocument, _gradientSettings, false);

                UpdateLayerMask(_brushService.IDLayer);
            }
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
        /// These setters only store values; nothing is drawn until PreviewGradient or ApplyGradient
        /// runs.
        /// </summary>
        private void UpdateCenterPoint(System.Windows.Point centerPoint)
        {
            _gradientSettings.CenterPoint = centerPoint;
        }

        public void UpdateAngleRadians(double angleRadians)
        {
            // Narrowed from double to float for the settings wrapper.
            _gradientSettings.RotationRadians = (float)angleRadians;
        }

        public void UpdateAxesAspectRatio(float axesAspectRatio)
        {
            _gradientSettings.AxesAspectRatio = axesAspectRatio;
        }

        public void UpdateInnerRadius(float innerRadius)
        {
            _gradientSettings.InnerRadius = innerRadius;
        }

        public void UpdateOuterRadius(float outerRadius)
        {
            _gradientSettings.OuterRadius = outerRadius;
        }

        public void PreviewGradient()
        {
            if (_imageDocument != null)
            {
                // The first preview starts the brush; its task is not awaited here, so the
                // gradient is issued right after the start is requested.
                if (!_isStrokeStarted)
                {
                    _isStrokeStarted = true;
                    _brushService?.StartBrushAsync(_imageDocument);
                }

                // Every call re-renders as a preview with the current settings.
                _brushService?.ApplyRadialGradient(_imageDocument, _gradientSettings, true);
            }

        }

        public void ApplyGradient()
        {
            // Does nothing until a preview has started a stroke. The stroke stays open until
            // SaveGradient, ClearMask or CancelGradient.
            if (_isStrokeStarted && _brushService != null)
            {
                _brushService.ApplyRadialGradient(_imageDocument, _gradientSettings, false);

                UpdateLayerMask(_brushService.IDLayer);
            }
        }

        public void CancelGradient()
        {
            IBrushService brushService = _brushService;
            if (brushService == null) return;

            // The stroke flags are reset so the next preview starts the brush again.
            _brushService.CancelBrush(_imageDocument);
            _isApplied = false;
            _isStrokeStarted = false;
            UpdateLayerMask(brushService.IDLayer);
        }

        public void SetGradientChanged(bool isGradientChanged)
        {
            _isGradientChanged = isGradientChanged;
        }

        public void SaveGradient(bool isSaveHistory = true)
        {
            try
            {
                // Without a change flagged, the open stroke is left as it is.
                if (!_isGradientChanged)
                {
                    return;
                }

                {
                    IBrushService brushService = _brushService;
                    IImageDocument currentImageDocument = _imageDocument;
                    if (brushService != null && currentImageDocument != null)
                    {
                        // These flags are set before FinishBrush, so they hold even if it throws
                        // the cancellation that is caught below.
                        _isApplied = true;
                        _isStrokeStarted = false;
                        brushService.FinishBrush(currentImageDocument);
                        // When false (used on history-step changes), the brush is finished but the
                        // mask refresh and the history entry are skipped.
                        if (isSaveHistory)
                        {
                            UpdateLayerMask(brushService.IDLayer);
                            brushService.SaveRadialGradient(currentImageDocument);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public System.Windows.Point CenterPoint
        {
            get => _gradientSettings.CenterPoint;
            set => UpdateCenterPoint(value);
        }

        public double AngleRadians
        {
            // Returns the float stored in the settings, widened back to double.
            get => _gradientSettings.RotationRadians;
            set => UpdateAngleRadians(value);
        }

        /// <summary>
        /// Uses the centre and angle last set through CenterPoint and AngleRadians.
        /// </summary>
        public void UpdateGradient(float innerRadius, float outerRadius, float axesAspectRatio, bool isPreview)
        {
            UpdateGradient(CenterPoint, AngleRadians, innerRadius, outerRadius, axesAspectRatio, isPreview);
        }

        public System.Windows.Size GetImageSize()
        {
            return _imagesGridSize;
        }

        public void OnNavigateTo()
        {
            // Reuses the stored document. After NavigateFrom this is null, so only the render
            // handlers and toolbar events are set up.
            NavigateTo(_imageDocument);
        }

        public void OnNavigateFrom(NavigationToViewEnum destinationMode)
        {
            NavigateFrom();
        }

        /// <summary>
        /// All five parameters are stored before rendering, so preview or apply sees one consistent
        /// set.
        /// </summary>
        public void UpdateGradient(System.Windows.Point centerPoint, double angleRadians, float innerRadius, float outerRadius, float axesAspectRatio, bool isPreview)
        {
            UpdateCenterPoint(centerPoint);
            UpdateAngleRadians(angleRadians);
            UpdateAxesAspectRatio(axesAspectRatio);
            UpdateInnerRadius(innerRadius);
            UpdateOuterRadius(outerRadius);
            if (isPreview)
            {
                PreviewGradient();
            }
            else
            {
                ApplyGradient();
            }
        }

        private void CleanBrush()
        {
            if (_isInited)
            {
                // Unsaved work is cancelled before resources are freed; a saved gradient is kept.
                if (!_isApplied)
                {
                    _brushService?.CancelBrush(_imageDocument);
                }
                _isInited = false;
                _isStrokeStarted = false;

                _brushService?.FreeResources(_imageDocument);
            }
        }

        private void RaiseImageSizeChanged()
        {
            if (_imageDocument != null) ImageSizeChanged?.Invoke(_imagesGridSize);
        }

        #endregion

        #region Subscribe methods

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            if (_isUnsubscribedFromEvents) return;

            // Finishes and records the current gradient with history, rebuilds the brush for the
            // new layout, then notifies listeners.
            SaveGradient();
            ReinitBrush();
            RaiseCurrentLayoutChanged();
        }

        private void OnCurrentHistoryStepChanging()
        {
            if (_isUnsubscribedFromEvents) return;

            // The step is being changed, so the gradient is finished without a new history entry
            // before the brush is rebuilt.
            SaveGradient(false);
            ReinitBrush();
            RaiseCurrentLayoutChanged();
        }

        #endregion

        /// <summary>
        /// If the document has no current layout afterwards, the brush stays uninitialised.
        /// </summary>
        private void ReinitBrush()
        {
            CleanBrush();
            InitBrush();
        }

        private void UpdateLayerMask(uint layerID)
        {
            // Does nothing when there is no document or no masks service.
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

        public void CopyMask(uint layerID)
        {
            // No mask refresh here, because copying does not change the layer.
            _imageDocument.MaskManager.CopyMask(layerID);
        }

        public void PasteMask(uint layerID)
        {
            _imageDocument.MaskManager.PasteMask(layerID);
            UpdateLayerMask(layerID);
        }

        private void ReSelectCurrentLayout()
        {
            ILayout currentLayout = _imageDocument?.CurrentLayout;
            if (currentLayout != null)
            {
                _layersManager?.SetCurrentLayout(_imageDocument, currentLayout.ID);
            }
        }
    }
}
