/*
 * Suspends zoom rendering while the image is moved and restores it afterwards. StartMoveImage
 * turns zoom rendering off. StopMoveImage turns it back on and requests a single zoom render so
 * the view matches the final position.
 */
using Common.Core.Interfaces;
using Common.Core.Processing.RenderSettings;
using System;
using System.Windows;

namespace Common.Core.Managers
{
    public class MoveManager
    {
        private readonly IProcessingManager _processingManager;
        private readonly IImageState _imageState;
        private LayersSettingsHelper _layersSettingsHelper;

        public MoveManager(IProcessingManager processingManager,
            IImageState imageState)
        {
            _processingManager = processingManager;
            _imageState = imageState;
            Init();
        }

        public void StartMoveImage()
        {
            MoveOperationStart();
        }

        public void StopMoveImage()
        {
            // An OperationCanceledException raised while finishing is swallowed, so a cancelled
            // finish does not reach the caller.
            try
            {
                MoveOperationFinished();
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void Init()
        {
            _layersSettingsHelper = new LayersSettingsHelper();
        }

        private void MoveOperationStart()
        {
            _processingManager.IsRenderZoom(false);
        }

        private void MoveOperationFinished()
        {
            // Zoom rendering is re-enabled first, before any render request is made.
            _processingManager.IsRenderZoom(true);

            var imagesGridSize = _imageState.ImageStateInfo.ImagesGridSize;
            // The render is skipped while the grid has no area, for example a width of 800 with a
            // height of 0.
            if (imagesGridSize.Width > 0 && imagesGridSize.Height > 0)
            {
                var zoomSetting = _layersSettingsHelper.CreateRenderSettingForZoom(_imageState, true);
                _processingManager.AddRenderOperationZoomAsync(zoomSetting, false);
            }
        }
    }
}
