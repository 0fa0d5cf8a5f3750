/*
 * Connects the toolbar zoom and compare commands to the render manager's image state and passes
 * its scale changes on through public callbacks. The constructor wires every command and event in
 * InitToolbar, then runs the change handlers once with the current state. Fit-to-screen, 1:1 and
 * zoom-mode switching share one availability check based on the navigation mode. Quick compare
 * toggles the composer's preview and announces the change through the event aggregator.
 */
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Sydalin.Core.Storages;
using static Common.Infrastructure.Events.UIEvents;
using System;

namespace Common.GLImageView.Models
{
    public class ImageSettingsModel
    {
        #region Fields
        private readonly IRenderManager _renderManager;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private readonly SydalinStorage _sydalinStorage;
        /// <summary>
        /// Mirrors the render manager's compare visibility and is kept current by the
        /// IsCompareVisibleChanged handler, so the Compare command can request the opposite value.
        /// </summary>
        private bool _isCompareVisible;
        /// <summary>
        /// Flipped on each QuickCompare call; it starts false, so the first call turns the preview
        /// on.
        /// </summary>
        private bool _isQuickCompareVisible;
        /// <summary>
        /// Callbacks for the view; each one is invoked only when it has been assigned.
        /// </summary>
        public Action<double> ZoomScaleChanged;
        public Action<ZoomModeEnum> ZoomModeChanged;
        public Action<double> FitToScreenScaleChanged;
        #endregion

        #region Constructor
        public ImageSettingsModel(IRenderManager renderManager, ICommonCommandMediatorContainer commonCommandMediator, SydalinStorage sydalinStorage)
        {
            _mediatorContainer = commonCommandMediator;
            _sydalinStorage = sydalinStorage;
            _renderManager = renderManager;
            InitToolbar();
        }
        #endregion

        #region Methods
        private void InitToolbar()
        {
            _renderManager.ScaleChanged += OnZoomScaleChanged;
            _renderManager.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
            _mediatorContainer.ContentCommands.FitToScreen.ActionExecute = FitToScreen;
            _mediatorContainer.ContentCommands.FitToScreen.FunctionCanExecute = FitToScreenZoom100CanExecute;
            _mediatorContainer.ContentCommands.Zoom100.ActionExecute = Zoom100;
            _mediatorContainer.ContentCommands.Zoom100.FunctionCanExecute = FitToScreenZoom100CanExecute;
            _mediatorContainer.ContentCommands.SwitchZoomMode.FunctionCanExecute = FitToScreenZoom100CanExecute;
            _mediatorContainer.ContentCommands.ZoomIn.ActionExecute = ZoomIn;
            _mediatorContainer.ContentCommands.ZoomIn.FunctionCanExecute = IsCanZoomIn;
            _mediatorContainer.ContentCommands.ZoomOut.ActionExecute = ZoomOut;
            _mediatorContainer.ContentCommands.ZoomOut.FunctionCanExecute = IsCanZoomOut;
            _renderManager.IsCompareVisibleChanged += isVisible => _isCompareVisible = isVisible;
            // The request goes to the image state, and the local flag changes only when the render
            // manager reports back through the handler above.
            _mediatorContainer.ContentCommands.Compare.ActionExecute = () => _renderManager.ImageState.SetIsCompareVisible(!_isCompareVisible);
            _mediatorContainer.ContentCommands.QuickCompare.ActionExecute = QuickCompare;

            // Runs the change handlers once with the current fit scale, scale and zoom mode,
            // because no change event has fired yet.
            var info = _renderManager.ImageState.ImageStateInfo;
            OnFitToScreenScaleChanged(_renderManager.ImageState.GetFitToScreenScale());
            OnZoomScaleChanged(info.Scale);
            OnZoomModeChanged(info.ZoomMode);
        }

        /// <summary>
        /// The shortcut runs on the key's press and on its release: the original shows while it is held.
        /// </summary>
        private void QuickCompare()
        {
            _isQuickCompareVisible = !_isQuickCompareVisible;
            // Subscribers are notified before the composer preview is switched.
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Publish(_isQuickCompareVisible);
            ImageQuickCompareExecute(_isQuickCompareVisible);
        }

        /// <summary>
        /// When there is no current composer, this does nothing for either value.
        /// </summary>
        public void ImageQuickCompareExecute(bool isVisible)
        {
            if (isVisible)
                _sydalinStorage.CurrentImageComposer?.QuickPreviewOn();
            else
                _sydalinStorage.CurrentImageComposer?.QuickPreviewOff();
        }

        #region ChangeZoom
        public bool IsCanZoomIn()
        {
            // Zoom in is available only while the scale is strictly below MaxZoom.
            return _renderManager.ImageState.ImageStateInfo.Scale < _renderManager.ImageState.MaxZoom;
        }

        public void ZoomIn()
        {
            _renderManager?.ImageState?.ZoomScaleStepChange(isIncrease: true);
        }

        public bool IsCanZoomOut()
        {
            // Zoom out stays available while the scale is at or above MinZoom.
            return _renderManager.ImageState.ImageStateInfo.Scale >= _renderManager.ImageState.MinZoom;
        }

        public void ZoomOut()
        {
            _renderManager?.ImageState?.ZoomScaleStepChange(isIncrease: false);
        }

        public void ZoomValueChange(double value)
        {
            // Zero, negative and NaN values, such as 0 or -1.5, are ignored and leave the scale
            // unchanged.
            if (value > 0 && !double.IsNaN(value))
            {
                _renderManager?.ImageState?.ZoomScaleChange(value);
            }
        }

        private void OnZoomScaleChanged(double value)
        {
            ZoomScaleChanged?.Invoke(value);
        }

        private void OnFitToScreenScaleChanged(double value)
        {
            FitToScreenScaleChanged?.Invoke(value);
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private bool FitToScreenZoom100CanExecute()
        {
            // Shared by FitToScreen, Zoom100 and SwitchZoomMode, which are disabled while brush
            // mode is on or while the WorkSpaceInDL module is current.
            return !NavigationManager.Instance.IsBrushMode() && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.WorkSpaceInDL);
        }

        public void FitToScreen()
        {
            _renderManager?.ImageState?.ZoomModeChange(ZoomModeEnum.FitToScreen);
        }

        public bool IsScaleBiggerThanFitToScreen()
        {
            return _renderManager.ImageState.IsScaleBiggerThanFitToScreen();
        }

        /// <summary>
        /// Sets the OneToOne zoom mode; like FitToScreen, it does nothing when the render manager
        /// or its image state is null.
        /// </summary>
        public void Zoom100()
        {
            _renderManager?.ImageState?.ZoomModeChange(ZoomModeEnum.OneToOne);
        }
        #endregion

        #endregion
    }
}
