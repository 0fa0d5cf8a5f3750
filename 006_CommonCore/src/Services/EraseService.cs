using MiplWrapper;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Common.Core.Services
{
    /// <summary>
    /// Wraps EraseManager for erase strokes, mask handling and baking the erased result into a new
    /// image layer, with history steps and analytics.
    /// </summary>
    public class EraseService
    {
		private IHistoryService _historyService;
        private EraseManager _eraseManager;
        private ILayersManager _layersManager;
        /// <summary>
        /// Cleared by CreateMiplBrushControllerAsync and set by Stroke; the SaveBrush overloads
        /// record nothing while it is false.
        /// </summary>
        private bool _isStroke;

		public uint IDLayer => _eraseManager.IDLayer;

		public EraseService(IHistoryService historyService, EraseManager eraseManager, ILayersManager layersManager)
        {
			_historyService = historyService.OrThrowIfNull(nameof(historyService));
            _eraseManager = eraseManager.OrThrowIfNull(nameof(eraseManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        #region Brush Controller

        /// <summary>
        /// Creates native brush controller
        /// </summary>
		public Task CreateMiplBrushControllerAsync()
        {
            _isStroke = false;
            return _eraseManager.CreateMiplBrushControllerAsync();
        }

        /// <summary>
        /// Sets brush setting
        /// </summary>
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            _eraseManager.SetBrushSetting(brushSetting);
        }

        /// <summary>
        /// Sets mask setting
        /// </summary>
        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            _eraseManager.SetMaskSetting(maskSetting);
        }

        /// <summary>
        /// Forces density feather applying
        /// </summary>
        public void ForceDensityFeatherApplying()
        {
            _eraseManager.ForceDensityFeatherApplying();
        }

        /// <summary>
        /// Sets brush mode
        /// </summary>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _eraseManager.SetBrushMode(brushMode);
        }

        /// <summary>
        ///  Starts applying the brush on the image
        /// </summary>
        public void StartBrush()
        {
            _eraseManager.StartBrush();
        }

        /// <summary>
        /// Finishes applying the brush on the image
        /// </summary>
        public void FinishBrush()
        {
            _eraseManager.FinishBrush();
        }

        #endregion

        #region History

        /// <summary>
        /// Saves brush application to history
        /// </summary>
        public void SaveBrush(CancellationToken cancellationToken)
        {
            // Unlike BrushService, an empty session sends no analytics event here.
            if (!_isStroke)
                return;

            // Formats with an empty layout name, so the label holds only the translated suffix.
            string label = string.Format("{0}: Strokes Finished".Translate(), string.Empty);
            _historyService.AddStep(label, cancellationToken);
        }

        /// <summary>
        /// Saves brush application to history
        /// </summary>
        public void SaveBrush(string customLayoutName, CancellationToken cancellationToken)
        {
            if (!_isStroke)
                return;

            string label = string.Format("{0}: Strokes Finished".Translate(), customLayoutName);
            _historyService.AddStep(label, cancellationToken);
        }

        #endregion

        /// <summary>
        /// Cancels brush application
        /// </summary>
        public void CancelBrush()
        {
            _eraseManager.CancelBrush();
        }

        /// <summary>
        /// Strokes on the received point from the active layer using the brush
        /// </summary>
        public void Stroke(Point point)
        {
            _eraseManager.Stroke(point);
            if (!_isStroke)
                _isStroke = true;
        }

        /// <summary>
        /// Сlears mask of the designated layer 
        /// </summary>
        public void ClearMask()
        {
            _eraseManager.ClearMask();
        }

        /// <summary>
        /// Starts receiving mask of the designated layer to BrushController
        /// </summary>
        public void StartReceiveMask()
        {
            _eraseManager.StartReceiveMask();
        }

        /// <summary>
        /// Stops receiving mask of the designated layer to BrushController
        /// </summary>
        public void StopReceiveMask()
        {
            _eraseManager.StopReceiveMask();
        }

        /// <summary>
        /// Frees resources
        /// </summary>
        public Task FreeResourcesAsync()
        {
            return _eraseManager.FreeResourcesAsync();
        }

        /// <summary>
        /// Sends the cancel event without awaiting it, then frees the same resources as
        /// FreeResourcesAsync.
        /// </summary>
        public Task CancelEraseAsync()
        {
            Analytics.SendAsync(AnalyticsEventsEnum.EraseCancel);

            return _eraseManager.FreeResourcesAsync();
        }

        /// <summary>
        /// Set image orientation
        /// </summary>
        public void SetImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            _eraseManager.SetBrushImageOrientation(flipRotateInfo);
        }

        /// <summary>
        /// Check brush may be applied
        /// </summary>
        public bool IsBrushExist()
        {
            return _isStroke;
        }

        public Task<MiplMaskEmptyParameters> GetMaskEmptyParametersAsync(uint layerID)
        {
            return _eraseManager.GetMaskEmptyParametersAsync(layerID);
        }

        public Task<IMiplImage> EraseAsync()
        {
            return _eraseManager.EraseAsync();
        }

        /// <summary>
        /// Gets the current image first, then frees the native resources, and only then adds the
        /// result as a new layer.
        /// </summary>
        public async Task CompleteEraseAsync(IImageDocument document, CancellationToken cancellationToken)
        {
            // After erasing we should bake mask and clear it, first of all we need to complete previous command on worker thread.
            IMiplImage erasedImage = await _eraseManager.GetCurrentImageAsync();
            await FreeResourcesAsync();

            // A null image means there is nothing to bake: no layer is added, but the apply event
            // is still sent.
            if (erasedImage != null)
            {
                string path = document.CacheManager.AddMiplImageToCache(erasedImage);

                // The new layer goes after the current layer and uses the cached image path as its
                // source.
                AddImageLayerParameters addImageParameters = new AddImageLayerParameters(erasedImage, "Erased image layer".Translate(), path,
                    document.CurrentLayer.ID, true, false);

                ILayer createdLayer = _layersManager.AddImageLayerAfterLayer(
                    document, addImageParameters, cancellationToken);

                // Marks the new layer's original texture as modified after it is added.
                createdLayer.SetLayerOriginalTextureModyfied();
            }

            // The null check on document only covers the event id; the code above already uses
            // document when the image is not null.
            Analytics.SendAsync(AnalyticsEventsEnum.EraseApply, null, document?.Guid).DontAwait();
        }

        /// <summary>
        /// Kept apart from CompleteEraseAsync, so the caller decides when the "Erase: Apply" step
        /// is recorded.
        /// </summary>
        public void SaveHistory(CancellationToken cancellationToken)
        {
            string label = "Erase: Apply".Translate();
            _historyService.AddStep(label, cancellationToken);
        }
    }
}
