/*
 * Drives a color picker: it turns UI points into image pixels through the render manager's
 * ImageState and asks a PickerUpdateModel for a color matrix around a point. PickerPoints decides
 * whether a new point needs a matrix, and each finished matrix may request the next pending point.
 * That chains updates instead of asking for one per mouse move. Init wires the mediator's
 * ColorPicker command: running it raises ShowPickerExecuted, and it can run only in the
 * SmartRestoration or ColorPicker module. ToggleShowPicker switches between those two modules.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;

// class PickerModel

namespace Common.Core.Models.Picker
{
    // class PickerModel
    public class PickerModel
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly PickerUpdateModel _pickerUpdateModel;
        private readonly IRenderManager _renderManager;
        private readonly PickerPoints _pickerPoints;
        private readonly ICommonCommandMediatorContainer _mediator;
        private readonly INavigationManager _navigationManager;

        public PickerModel(IImageComposerStorage composerStorage,
            IRenderManager renderManager,
            INavigationManager navigationManager)
        {
            _composerStorage = composerStorage;
            _renderManager = renderManager;
            _navigationManager = navigationManager;
            // The point tracker and update model belong to this instance; the update model shares
            // the composer storage.
            _pickerPoints = new PickerPoints();
            _pickerUpdateModel = new PickerUpdateModel(_composerStorage);
            // The mediator comes from the shared singleton container, not from the constructor.
            this._mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Init must run after _pickerUpdateModel and _mediator are set, since it writes
            // callbacks into both.
            this.Init();
        }

        #region public Fields

        /// <summary>
        /// A public delegate field rather than an event, so assigning it replaces any earlier
        /// handler.
        /// </summary>
        public Action<List<ColorPickerData>> PreviewMatrixDataChanged;

        #endregion

        #region public Methods
        public void UpdatePickerPosition(Point uiPixelPosition)
        {
            // The pixel stays in display coordinates here; unlike SelectPixel, no flip/rotate
            // mapping is applied.
            var pointInPixels = _renderManager.ImageState.GetImagePointInPixel(uiPixelPosition);
            // A matrix is requested only when PickerPoints asks for one; otherwise this call does
            // nothing.
            if (_pickerPoints.IsNeedGetNextPoint(pointInPixels))
            {
                _pickerUpdateModel?.GetPickerMatrix(pointInPixels);
            }
        }

        public void SelectPixel(Point uiPixelPosition)
        {
            try
            {
                var pointInPixels = _renderManager.ImageState.GetImagePointInPixel(uiPixelPosition);
                // Also maps the pixel through GetFlipRotatePixel before reporting it.
                var imagePointInPixels = _renderManager.ImageState.GetFlipRotatePixel(pointInPixels);
                ColorPickerValueChanged?.Invoke(imagePointInPixels);
            }
            catch (OperationCanceledException)
            {
                //as we are canceling it by design, we should just ignore this exception
            }
        }

        public void StartUpdate()
        {
            _pickerUpdateModel.StartUpdate();
            // Points are cleared on both start and stop, so a new session never continues from old
            // points.
            _pickerPoints.CleanPoints();
        }

        public void StopUpdate()
        {
            _pickerUpdateModel.StopUpdate();
            _pickerPoints.CleanPoints();
        }

        public void ToggleShowPicker()
        {
            // In the ColorPicker module it goes back to SmartRestoration; from any other module it
            // opens ColorPicker. Navigation is started without being awaited.
            if (this.GetIsPickerMode())
            {
                this._navigationManager.NavigateToModuleAsync(NavigationToViewEnum.SmartRestoration);
                return;
            }
            this._navigationManager.NavigateToModuleAsync(NavigationToViewEnum.ColorPicker);
        }
        #endregion

        #region public Events

        public event Action<IntPoint> ColorPickerValueChanged;

        public event Action ShowPickerExecuted;

        #endregion

        #region private Methods

        private void Init()
        {
            // Overwrites any callback already on the update model; this is the link that keeps the
            // chain of matrix requests going.
            _pickerUpdateModel.PreviewMatrixDataChanged = OnPreviewMatrixDataChanged;
            this._mediator.ToolsCommands.ColorPicker.ActionExecute = this.ShowPickerCommandExecute;
            this._mediator.ToolsCommands.ColorPicker.FunctionCanExecute = this.GetCanTogglePickerMode;
        }

        private void OnPreviewMatrixDataChanged(List<ColorPickerData> matrix)
        {
            RaisePreviewMatrixDataChanged(matrix);
            //continue the update
            if (this._pickerPoints.IsNeedGetNextPointAfterPaint())
            {
                // Each finished matrix can start the next request, so updates run one at a time
                // until PickerPoints has nothing pending.
                _pickerUpdateModel?.GetPickerMatrix(this._pickerPoints.NextPoint);
            }
        }

        private void RaisePreviewMatrixDataChanged(List<ColorPickerData> matrix)
        {
            PreviewMatrixDataChanged?.Invoke(matrix);
        }

        private void ShowPickerCommandExecute() => this.ShowPickerExecuted?.Invoke();

        private bool GetCanTogglePickerMode()
        {
            var currentView = _navigationManager.GetCurrentModule();
            // The command is enabled only in these two modules, the ones ToggleShowPicker moves
            // between.
            return currentView == NavigationToViewEnum.SmartRestoration || currentView == NavigationToViewEnum.ColorPicker;
        }

        private bool GetIsPickerMode()
        {
            return _navigationManager.IsCurrentModule(NavigationToViewEnum.ColorPicker);
        }

        #endregion
    }
}
