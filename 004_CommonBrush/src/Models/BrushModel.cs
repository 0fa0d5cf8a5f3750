/*
 * Drives the mask brush tool for one image document. NavigateTo hooks render-manager zoom events
 * and aggregator events, sets toolbar flags, re-selects the current layout, builds the brush
 * controller and opens a local history. NavigateFrom undoes this in reverse. A stroke runs
 * StartStrokeAsync, then Stroke for each point, then StopStroke. Each stroke is recorded in the
 * current layout's MaskHistoryInfo and ends with a history step. Layout changes and history-step
 * changes rebuild the controller through ReinitBrush, which calls CleanBrush and then InitBrush.
 * The state they share is _document, _currentLayout, _isInited and _isPaint.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Common.Brush.ViewModels;
using Common.Core.DataModels;
using static Common.Core.Events.DocumentEvents;
using static Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Sydalin.Core.Models.Mask;
using BrushStroke = Sydalin.Core.Models.Mask.BrushStroke;
using MiplWrapper;
using Prism.Events;

namespace Common.Brush.Models
{
    public class BrushModel
    {
        #region Constants and fields
        /// <summary>
        /// Tolerance used by GetMaskSettingsNotDefault when it compares the float feather and
        /// density values with the defaults below.
        /// </summary>
        private const float _epsilon = 0.001f;
        /// <summary>
        /// The constructor seeds the mask settings with these defaults, so no density/feather pass
        /// is forced until the settings change.
        /// </summary>
        private const int _featherDefault = 0;
        private const int _densityDefault = 100;

        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        protected readonly IEventAggregator _eventAggregator;
        private readonly IBrushService _brushService;
        /// <summary>
        /// Brackets a local history that NavigateTo opens and NavigateFrom closes.
        /// </summary>
        private IOperationManager _operationManager;

        /// <summary>
        /// Set by InitBrush once a controller exists for a layout and cleared by CleanBrush.
        /// CleanBrush frees nothing while this is false.
        /// </summary>
        private bool _isInited;
        private IImageDocument _document;
        /// <summary>
        /// The last processed rect accepted by OnImageCurrentChanged. Partial updates are forwarded
        /// only when they carry this same rect.
        /// </summary>
        private Rectangle _currentImageRect;
        private BrushSettingWrapper _brushSettings;
        private MaskSettingWrapper _maskSettings;
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;
        /// <summary>
        /// True from StartStrokeAsync until StopStroke or the next InitBrush. Stroke drops points
        /// while it is false.
        /// </summary>
        private bool _isPaint;
        /// <summary>
        /// The layout captured by InitBrush. Stroke history and mask settings are written into its
        /// MaskHistoryInfo.
        /// </summary>
        private ILayout _currentLayout;
        #endregion

        #region Events

        public event Action<BrushModeEnum> BrushModeChanged;
        public event Action CurrentLayoutChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> PartImageCurrentChanged;
        #endregion
        #region Properties

        /// <summary>
        /// InitBrush re-applies this after every rebuild, so the chosen mode survives layout and
        /// history changes.
        /// </summary>
        internal BrushModeEnum SelectedBrushMode { get; set; }
        #endregion

        #region Constructors and destructors
        /// <summary>
        /// The brush service, render manager and layers manager throw when null. The operation
        /// manager is stored as given.
        /// </summary>
        public BrushModel(IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, IOperationManager operationManager)
        {
            _brushService = brushService.OrThrowIfNull(nameof(brushService));
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _operationManager = operationManager;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _brushSettings = new BrushSettingWrapper();
            _maskSettings = new MaskSettingWrapper();
            _maskSettings.Density = _densityDefault;
            _maskSettings.Feather = _featherDefault;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// The render handlers and toolbar flags are set even for a null document. Subscriptions,
        /// the brush and the local history are only set up when a document exists.
        /// </summary>
        public void NavigateTo(IImageDocument document)
        {
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

            _document = document;
            if (_document == null) return;

            // Prism keeps a weak reference when keepSubscriberReferenceAlive is false, and runs
            // the handler on the UI thread. The token is kept so NavigateFrom can unsubscribe.
            _layoutChangedSubcriptionToken = _eventAggregator
                .GetEvent<CurrentLayoutChanged>()
                .Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread, false);

            _historyStepChangingSubcriptionToken = _eventAggregator
                .GetEvent<CurrentStepChanging>()
                .Subscribe(OnCurrentStepChanging, ThreadOption.UIThread, false);

            // Runs before InitBrush, which reads _document.CurrentLayout to build the controller.
            ReSelectCurrentLayout();
            InitBrush();
            _operationManager.StartLocalHistory();
        }

        /// <summary>
        /// Closes the local history before the brush is torn down.
        /// </summary>
        public void NavigateFrom()
        {
            _operationManager.FinishLocalHistory(true);

            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;

            // A final render runs only when a brush exists. Failures are logged, not rethrown, so
            // the cleanup below still runs.
            if (_document != null && _brushService != null && _brushService.IsBrushExist())
            {
                try
                {
                    _layersManager?.ForceRenderCurrentState(_document, _document.CancellationToken);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            }

            // CleanBrush uses its default isSaveChange of true, so the mask is updated and saved
            // before mask receiving stops.
            CleanBrush();
            StopReceiveMask();

            // NavigateTo subscribed only when the document was non-null, so unsubscribing is
            // guarded the same way.
            if (_document == null) return;

            _document = null;
            
            _eventAggregator
                .GetEvent<CurrentLayoutChanged>()
                .Unsubscribe(_layoutChangedSubcriptionToken);
            _eventAggregator
                .GetEvent<CurrentStepChanging>()
                .Unsubscribe(_historyStepChangingSubcriptionToken);
        }

        /// <summary>
        /// Accepts an update only when its processed rect equals the currently visible image rect,
        /// then remembers that rect for partial updates.
        /// </summary>
        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary == null) return;
            if (_document == null) return;
            if (_document.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect) return;

            _currentImageRect = imageVary.ProcessedRect;
            RaiseImageCurrentChanged(imageVary);
        }

        /// <summary>
        /// A history step replaces the layer state, so the brush is rebuilt without saving its
        /// current changes (isSaveChange false) and with modeReinit true.
        /// </summary>
        private void OnCurrentStepChanging()
        {
            ReinitBrush(false, true);
        }

        /// <summary>
        /// Maps the update rect through the image's flip/rotate orientation into zoomed-image
        /// coordinates and drops it if any part falls outside. For an 800x600 zoomed image, Left
        /// 700 with Width 150 reaches 850 &gt; 800 and is dropped.
        /// </summary>
        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null) return;
            if (_document == null) return;
            var imageSize = _document.ImageStorage.ImageState.GetZoomImageSize();
            var updateRect = MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect, imageSize, _document.ImageStorage.FlipRotateInfo.GetImageOrientation());
            if (imageSize.Width < updateRect.Left + updateRect.Width ||
                imageSize.Height < updateRect.Top + updateRect.Height ||
                updateRect.Left < 0 ||
                updateRect.Top < 0)
                return;

            if (_currentImageRect == imageVary.ProcessedRect)
                PartImageCurrentChanged?.Invoke(imageVary);
        }


        private void RaiseCurrentLayoutChanged()
        {
            CurrentLayoutChanged?.Invoke();
        }

        private void RaiseBrushModeChanged(BrushModeEnum brushMode)
        {
            BrushModeChanged?.Invoke(brushMode);
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        /// <summary>
        /// Ignored when no document is open. InitBrush relies on this call to push the settings
        /// into a newly created controller.
        /// </summary>
        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            if (_document != null)
            {
                _brushSettings = brushSetting;
                _brushService?.SetBrushSetting(_document, brushSetting);
            }
        }

        /// <summary>
        /// Stores the settings in the field, in the brush service and in the layout's mask history,
        /// then refreshes the layer mask and records one history step. It expects an open document
        /// and a current layout.
        /// </summary>
        public void SetMaskSettings(uint layerId, MaskSettingWrapper maskSetting)
        {
            _maskSettings = maskSetting;
            _brushService?.SetMaskSetting(_document, maskSetting);
            _currentLayout.MaskHistoryInfo.MaskSettings = maskSetting;
            UpdateLayerMask(layerId);
            _document.HistoryService.AddStep("Mask settings changed", _document.CancellationToken);
        }

        /// <summary>
        /// Chooses the controller mode from whether the layout has an image. It then re-applies the
        /// brush settings and mode, because the new controller starts without them.
        /// </summary>
        private void InitBrush(bool modeReinit = false)
        {
            if (_document == null) return;
            _currentLayout = _document.CurrentLayout;
            if (_currentLayout == null) return;
            _isInited = true;
            var mode = _currentLayout.HasImage
                ? BrushServiceMode.ControlerWithMask
                : BrushServiceMode.ControlerWithoutMask;
            _brushService.CreateMiplBrushController(mode, _document, _currentLayout, modeReinit);

            // These fallback values apply only when the settings were replaced with null. The
            // constructor already creates non-null settings.
            if (_brushSettings == null)
            {
                _brushSettings = new BrushSettingWrapper();
                _brushSettings.Opacity = 0.8f;
                _brushSettings.Radius = 0.05f;
                _brushSettings.Softness = 0.8f;
            }
            SetBrushSettings(_brushSettings);
            SetBrushMode(SelectedBrushMode);
            _isPaint = false;            
        }

        /// <summary>
        /// Clear, invert, fill and copy each discard the layout's recorded strokes before
        /// delegating to MasksService. Cancellation is swallowed, leaving the mask as the service
        /// left it.
        /// </summary>
        public void ClearMask(uint layerID)
        {
            try
            {
                _currentLayout.MaskHistoryInfo.Clear();
                _document?.MasksService?.ClearMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void InvertMask(uint layerID)
        {
            try
            {
                _currentLayout.MaskHistoryInfo.Clear();
                _document?.MasksService?.InvertMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void FillMask(uint layerID)
        {
            try
            {
                _currentLayout.MaskHistoryInfo.Clear();
                _document?.MasksService?.FillMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void CopyMask(uint layerID)
        {
            try
            {
                _currentLayout.MaskHistoryInfo.Clear();
                _document?.MasksService?.CopyMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
            }            
        }
        /// <summary>
        /// False when there is no document or no masks service.
        /// </summary>
        public bool CanPasteMask()
        {
            return _document?.MasksService?.CanCopy ?? false;
        }

        /// <summary>
        /// Unlike the other mask commands, this leaves the recorded strokes in place.
        /// </summary>
        public void PasteMask(uint layerID)
        {
            try
            {
                _document?.MasksService?.PasteMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
            }            
        }
        /// <summary>
        /// Mask switches to Eraser, and every other mode switches to Mask. Listeners are told the
        /// new mode afterwards.
        /// </summary>
        public void ChangeBrushMode()
        {
            if (SelectedBrushMode == BrushModeEnum.Mask)
            {
                SetBrushMode(BrushModeEnum.Eraser);
            }
            else
            {
                SetBrushMode(BrushModeEnum.Mask);
            }
                        
            RaiseBrushModeChanged(SelectedBrushMode);
        }

        /// <summary>
        /// The service is called even when no document is open, and the selected mode is recorded
        /// either way.
        /// </summary>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushService?.SetBrushMode(_document, brushMode);
            SelectedBrushMode = brushMode;
        }

        public bool CanSetBrushMode()
        {
            return _document != null && _brushService != null;
        }

        public void StartReceiveMask()
        {
            _brushService?.StartReceiveMask(_document);
        }

        public void StopReceiveMask()
        {
            _brushService?.StopReceiveMask(_document);
        }

        /// <summary>
        /// Adds a stroke entry holding the current settings and mode only after the service has
        /// started. Points sent before _isPaint is set are dropped by Stroke.
        /// </summary>
        public async Task StartStrokeAsync()
        {
            await _brushService.StartBrushAsync(_document);            
            _currentLayout.MaskHistoryInfo.BrushStrokes.Add(new BrushStroke(_brushSettings, SelectedBrushMode));
            _isPaint = true;
        }

        /// <summary>
        /// Density/feather is forced only when settings differ from the defaults. Feather 0 with
        /// Density 100 skips it, and Density 80 applies it. The mask update and history step happen
        /// even if no stroke was active.
        /// </summary>
        public void StopStroke()
        {
            if (_isPaint)
            {
                _brushService.FinishBrush(_document);
                if (GetMaskSettingsNotDefault())
                {
                    _brushService.ForceDensityFeatherApplying(_document);
                }
            }
            _isPaint = false;
            UpdateLayerMask(_brushService.IDLayer);
            _currentLayout.MaskHistoryInfo.IsReadyForCaching = false;
            _document.HistoryService.AddStep(string.Format("{0}: Brush Stroke".Translate(), _currentLayout.Name), _document.CancellationToken);
        }

        /// <summary>
        /// Each point goes both to the last recorded stroke and to the native brush, keeping
        /// history and rendering in step.
        /// </summary>
        public void Stroke(System.Windows.Point point)
        {
            if (_isPaint)
            {
                _currentLayout.MaskHistoryInfo.AddPointToLastStroke(point);
                _brushService.Stroke(_document, point);
            }
        }

        /// <summary>
        /// With isSaveChange, it updates the mask, clears recorded strokes and saves the brush
        /// after freeing resources. Without it, it only frees them. If cancelled, _isInited stays
        /// true.
        /// </summary>
        private void CleanBrush(bool isSaveChange = true)
        {
            try
            {
                var brushService = _brushService;
                if (!_isInited || brushService == null) return;
                brushService.FreeResources(_document);
                if (isSaveChange)
                {
                    UpdateLayerMask(brushService.IDLayer);
                    _currentLayout.MaskHistoryInfo.Clear();
                    brushService.SaveBrush(_document);
                }
                _isInited = false;
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// A new layout keeps the previous layout's work (isSaveChange true) before the controller
        /// is rebuilt for it. Listeners are notified afterwards.
        /// </summary>
        private void OnCurrentLayoutChanged(ILayout layout)
        {                        
            ReinitBrush(true, false);
            RaiseCurrentLayoutChanged();
        }

        private void ReinitBrush(bool isSaveChange = true, bool modeReinit = false)
        {
            CleanBrush(isSaveChange);
            InitBrush(modeReinit);
            // Skipped if InitBrush found no current layout, since _currentLayout would then be null.
            if (_currentLayout != null) UpdateLayerMask(_currentLayout.ID);
        }

        /// <summary>
        /// Does nothing without a document or masks service.
        /// </summary>
        private void UpdateLayerMask(uint layerID)
        {
            _document?.MasksService?.MaskUpdate(_document, layerID);
        }

        /// <summary>
        /// Differences under _epsilon count as default. Feather 0.0005 is treated as 0.
        /// </summary>
        private bool GetMaskSettingsNotDefault()
        {
            return _maskSettings != null &&
                   (Math.Abs(_maskSettings.Feather - _featherDefault) > _epsilon ||
                    Math.Abs(_maskSettings.Density - _densityDefault) > _epsilon);
        }

        /// <summary>
        /// Re-applies the document's current layout through the layers manager. It does nothing
        /// when there is none.
        /// </summary>
        private void ReSelectCurrentLayout()
        {
            var currentLayout = _document?.CurrentLayout;
            if (currentLayout != null)
            {
                _layersManager?.SetCurrentLayout(_document, currentLayout.ID);
            }
        }
        #endregion
    }
}
