/*
 * Drives the dodge and burn brush for one image document by tying the brush service, layers
 * manager, render manager and the shared event aggregator together. A layer filter event,
 * subscribed once in the constructor, stores the target layer and filter and calls InitBrush,
 * which resolves the dodge and burn filter, prepares it and creates the brush controller.
 * NavigateTo hooks zoom updates, sets toolbar state and, for a non-null document, subscribes to
 * layout, reinit and history events. NavigateFrom saves and frees the brush and drops those
 * subscriptions. Strokes and mask commands go to the brush service, and each command that changes
 * the mask then refreshes it through the document's masks service.
 */
using Common.Core;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Enums;
using static Common.Core.Events.DocumentEvents;
using static Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace Common.DodgeBurn.Models
{
    public class DodgeBurnModel
    {
        #region Fields

        /// <summary>
        /// Processed rect of the last full image update that was accepted; partial updates are
        /// forwarded only when they carry this same rect.
        /// </summary>
        private Rectangle _currentImageRect;
        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private readonly IBrushService _brushService;
        private BrushSettingWrapper _brushSettings;
        /// <summary>
        /// Set just before a brush controller is created and cleared by CleanBrush, so freeing
        /// resources twice, or before any init, does nothing.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// Kept across brush re-creation; InitBrush reapplies it to each new controller.
        /// </summary>
        private BrushModeEnum _brushMode;

        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// These tokens are assigned only when NavigateTo gets a non-null document, and
        /// NavigateFrom unsubscribes them only in that same case.
        /// </summary>
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _reinitBrushSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;

        #endregion Fields

        #region Properties

        private IImageDocument _imageDocument;

        /// <summary>
        /// Raised by SwitchBrushMode only; SetBrushMode changes the mode without raising it.
        /// </summary>
        public Action<BrushModeEnum> BrushModeChanged;
        #endregion Properties

        #region Events

        public event Action CurrentLayoutChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> PartImageCurrentChanged;

        #endregion Events
        #region Ctors

        public DodgeBurnModel(IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _brushService = brushService.OrThrowIfNull(nameof(brushService));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _brushSettings = new BrushSettingWrapper();
            // This subscription lasts for the model's lifetime and is not tied to NavigateTo or
            // NavigateFrom.
            Init();
        }

        #endregion Ctors

        /// <summary>
        /// Инициализация модели
        /// </summary>
        public void NavigateTo(IImageDocument document)
        {
            // Render hooks are attached before the null check, matching NavigateFrom, which
            // detaches them regardless of the document.
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);
            _imageDocument = document;
            // With a null document no event subscriptions are made, and NavigateFrom returns early
            // for the same state.
            if (_imageDocument == null)
                return;

            _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread);
            _reinitBrushSubcriptionToken = _eventAggregator.GetEvent<ReinitBrush>().Subscribe(OnReinitBrush, ThreadOption.UIThread);
            _historyStepChangingSubcriptionToken = _eventAggregator.GetEvent<CurrentStepChanging>().Subscribe(OnCurrentStepChanging, ThreadOption.UIThread);
        }

        /// <summary>
        /// Очистка ресурсов
        /// </summary>
        public void NavigateFrom()
        {
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;
            // The brush is saved while its controller still exists, because CleanBrush frees the
            // service resources that SaveBrush reads from.
            SaveBrush();
            CleanBrush();
            if (_imageDocument == null)
                return;
            _imageDocument = null;
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
            _eventAggregator.GetEvent<ReinitBrush>().Unsubscribe(_reinitBrushSubcriptionToken);
            _eventAggregator.GetEvent<CurrentStepChanging>().Unsubscribe(_historyStepChangingSubcriptionToken);
        }

        private void Init()
        {
            // PublisherThread runs the handler synchronously on whatever thread publishes the
            // event.
            _eventAggregator.GetEvent<DodgeBurnLayerFilterChanged>().Subscribe(OnDodgeBurnLayerFilterChanged, ThreadOption.PublisherThread);
        }

        private void OnDodgeBurnLayerFilterChanged(DodgeBurnLayerFilterChangedParameters layerFilter)
        {
            // The layer and filter are stored even when InitBrush returns early, so a later
            // ReinitBrush or Reset works from them.
            _currentLayer = layerFilter.Layer;
            _filterDodgeBurn = layerFilter.Filter;
            InitBrush();
        }

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary == null)
                return;
            if (_imageDocument?.ImageStorage == null)
                return;
            // Only an update for the currently visible rect is taken; one left over from an
            // earlier zoom or pan is dropped.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect)
                return;
            _currentImageRect = imageVary.ProcessedRect;

            RaiseImageCurrentChanged(imageVary);
        }

        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null)
                return;
            if (_imageDocument?.ImageStorage == null)
                return;

            var size = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();
            // The update rect is mapped into visual orientation using the document's flip and
            // rotate state, or Identity when none is set.
            var rect = MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect, size, _imageDocument.ImageStorage.FlipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.Identity);
            // Parts that reach outside the zoomed image are dropped; with a size of 800x600, a
            // rect at left 700 and width 200 ends at 900 and is ignored.
            if (size.Width < rect.Left + rect.Width || size.Height < rect.Top + rect.Height || rect.Left < 0 || rect.Top < 0)
                return;
            if (_currentImageRect == imageVary.ProcessedRect)
                PartImageCurrentChanged?.Invoke(imageVary);
        }

        private void RaiseCurrentLayoutChanged()
        {
            CurrentLayoutChanged?.Invoke();
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            // Without a document the settings are neither applied nor cached.
            if (_imageDocument != null)
            {
                _brushSettings = brushSetting;
                _brushService?.SetBrushSetting(_imageDocument, brushSetting);
            }
        }

        private IFilterDTO _filterDodgeBurn;
        private ILayer _currentLayer;
        private void InitBrush()
        {
            if (_imageDocument == null)
                return;
            // The stored layer must still belong to the document; otherwise no brush is created.
            if (!_imageDocument.Layers.Any(l => l.ID == _currentLayer.ID))
                return;
            var filters = _layersManager.GetFiltersDodgeBurn(_currentLayer);
            if (filters == null)
                return;
            // If the stored filter is no longer on the layer, the first DodgeBurn-type filter
            // there replaces it, and with none the method stops without a brush.
            if (!filters.Contains(_filterDodgeBurn))
            {
                var filter = filters.FirstOrDefault(f => f.FilterType == FilterType.DodgeBurn);
                if (filter == null)
                    return;
                _filterDodgeBurn = filter;
            }
            // The filter is prepared before GetFilterDodgeBurn is asked for the layer that the
            // brush will paint on.
            _imageDocument.LayersService?.PrepareFilterDodgeBurn(_imageDocument, _currentLayer.ID, _filterDodgeBurn.ID);
            var layer = _imageDocument.LayersService?.GetFilterDodgeBurn(_filterDodgeBurn);
            if (layer == null)
                return;
            _isInited = true;
            _brushService.CreateMiplBrushController(BrushServiceMode.DodgeBurn, _imageDocument, layer, false);
            // Cached settings and mode are reapplied so a recreated controller behaves like the
            // one it replaces.
            SetBrushSettings(_brushSettings);
            SetBrushMode(_brushMode);
        }

        private void OnCurrentStepChanging()
        {
            // A history step change rebuilds the brush so that it follows the filter state being
            // restored.
            ReinitBrush();
        }

        public void ClearMask()
        {
            // Mask commands act on the layer that the brush service currently reports, then
            // refresh that layer's mask.
            var layerID = _brushService.IDLayer;
            _imageDocument.MaskManager.ClearMask(layerID);

            UpdateLayerMask(layerID);
        }

        public void InvertMask()
        {
            var layerID = _brushService.IDLayer;
            _imageDocument.MaskManager.InvertMask(layerID);
            UpdateLayerMask(layerID);
        }

        public void FillMask()
        {
            var layerID = _brushService.IDLayer;
            _imageDocument.MaskManager.FillMask(layerID);
            UpdateLayerMask(layerID);
        }

        public void CopyMask()
        {
            var layerID = _brushService.IDLayer;
            // Copying leaves the mask unchanged, so no refresh follows.
            _imageDocument.MaskManager.CopyMask(layerID);
        }

        public void PasteMask()
        {
            var layerID = _brushService.IDLayer;
            _imageDocument.MaskManager.PasteMask(layerID);
            UpdateLayerMask(layerID);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;
            _brushService.SetBrushMode(_imageDocument, brushMode);
        }

        public void SwitchBrushMode()
        {
            // Only Dodge and Burn toggle; any other value leaves the mode as it is, yet
            // BrushModeChanged is still raised below.
            switch (_brushMode)
            {
                case BrushModeEnum.Dodge:
                    _brushMode = BrushModeEnum.Burn;
                    _brushService.SetBrushMode(_imageDocument, _brushMode);
                    break;
                case BrushModeEnum.Burn:
                    _brushMode = BrushModeEnum.Dodge;
                    _brushService.SetBrushMode(_imageDocument, _brushMode);
                    break;
            }

            BrushModeChanged?.Invoke(_brushMode);
        }

        public void StartReceiveMask()
        {
            _brushService.StartReceiveMask(_imageDocument);
        }

        public void StopReceiveMask()
        {
            _brushService.StopReceiveMask(_imageDocument);
        }

        /// <summary>
        /// The brush is freed, the filter reset and the brush rebuilt; an
        /// OperationCanceledException is swallowed, and if it comes after CleanBrush the brush
        /// stays freed until the next InitBrush.
        /// </summary>
        public void Reset()
        {
            try
            {
                CleanBrush();
                _imageDocument?.FiltersService?.ResetFilter(_imageDocument, _filterDodgeBurn, false);
                InitBrush();
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// A stroke runs as StartStroke, then Stroke for each point, then StopStroke, which
        /// finishes the brush and refreshes the mask.
        /// </summary>
        public void StartStroke()
        {
            _brushService.StartBrushAsync(_imageDocument);
        }

        public void StopStroke()
        {
            _brushService.FinishBrush(_imageDocument);
            UpdateLayerMask(_brushService.IDLayer);
        }

        public void Stroke(System.Windows.Point point)
        {
            _brushService.Stroke(_imageDocument, point);
        }

        private void CleanBrush()
        {
            if (!_isInited)
                return;
            _brushService?.FreeResources(_imageDocument);
            _isInited = false;
        }

        private void SaveBrush()
        {
            try
            {
                var brushService = _brushService;
                if (brushService == null)
                    return;
                // The mask is refreshed before the brush is saved under the filter's name; saving
                // is skipped when no filter is known.
                UpdateLayerMask(brushService.IDLayer);
                if (_filterDodgeBurn != null)
                    brushService.SaveBrush(_filterDodgeBurn.Name, _imageDocument);
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.DodgeBurn);
        }

        private void OnReinitBrush(uint filterId)
        {
            // Only a reinit request for this model's own filter rebuilds the brush.
            if(filterId==_filterDodgeBurn.ID)
                ReinitBrush();
        }

        private void ReinitBrush()
        {
            CleanBrush();
            InitBrush();
        }

        private void UpdateLayerMask(uint layerID)
        {
            // Does nothing when there is no document or the document has no masks service.
            _imageDocument?.MasksService?.MaskUpdate(_imageDocument, layerID);
        }
    }
}
