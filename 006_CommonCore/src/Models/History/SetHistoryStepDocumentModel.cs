/*
 * Applies a saved history step to an open image document, then brings the rest of the editor in
 * line with it. Before loading, it records the active layer, that layer's visible filters and
 * every layer's transform, then puts the UI and layer manager into a loading state. A fresh
 * SetHistoryStepModel does the parsing, and its Result supplies the orientation, crop, active
 * layer and changed masks. Afterwards the orientation and crop are applied, the records are
 * compared with the new state, and only the notifications that match a real change are raised.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.HistoryStep;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Models.History
{
    public class SetHistoryStepDocumentModel
    {
        #region Init fields
        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private readonly IBrushService _brushService;
        private readonly IUIController _uiController;
        /// <summary>
        /// The only collaborator built here instead of being injected.
        /// </summary>
        private readonly ILayoutMaskUpdater _maskUpdater;
        #endregion

        #region Variables

        /// <summary>
        /// Replaced on every SetStepAsync call by Init, so its Result only describes the latest
        /// step.
        /// </summary>
        private SetHistoryStepModel _setHistoryStepModel;

        /// <summary>
        /// Active layer ID recorded before loading. It decides between switching the layer and
        /// raising a filters event at the end.
        /// </summary>
        private uint _currentLayerID;

        /// <summary>
        /// IDs of the active layer's visible filters at the time of the record, in order.
        /// RaiseFiltersGroupChanged compares them with the reloaded list.
        /// </summary>
        private List<uint> _filtersIds;

        private readonly IHistoryStateLoader _historyStateLoader;
        #endregion

        public SetHistoryStepDocumentModel(IUIController uiController, IRenderManager renderManager,
                                           ILayersManager layersManager, IBrushService brushService, IHistoryStateLoader historyStateLoader)
        {
            // Each injected service is checked for null here, so a missing dependency fails at
            // construction and not during a step.
            _brushService = brushService.OrThrowIfNull(nameof(brushService));
            _historyStateLoader = historyStateLoader.OrThrowIfNull(nameof(historyStateLoader));
            _uiController = uiController.OrThrowIfNull(nameof(uiController));
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _maskUpdater = new HistoryStepLayoutMaskUpdater();
        }


        /// <summary>
        /// Returns the loader's error code after leaving the loading state when the step cannot
        /// be parsed. On success the orientation is applied before the crop, because the crop is
        /// rescaled to the image size that results from the orientation.
        /// </summary>
        public async Task<DocumentErrorsEnum> SetStepAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, string pathToStep,
                                                              CancellationToken cancellationToken)
            where T : IImageDocument
        {
            // Checked before anything is changed, so a cancellation here has no loading state to
            // undo.
            cancellationToken.ThrowIfCancellationRequested();
            this.Init(document); //Инициализация переменных
            //Проверяем трансформ до загрузки состояния
            var transformMatrixes = document.Layers.ToDictionary(x => x.ID, x => (x.TransformMatrix, x.ImageMappingMode));
            // From here until the step ends or fails, the history change is flagged in the UI and
            // the layer manager is in an update batch.
            this.SetDocumentToLoadingState(document);

            //Загрузка состояния истории и анализ данных
            DocumentErrorsEnum result;
            try
            {
                // When no file exists at the given path, the history service's default step is
                // loaded instead.
                if (File.Exists(pathToStep))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    result = this._setHistoryStepModel.SetStep(document, deserializeSpecific, pathToStep, cancellationToken);
                }
                else
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    result = this._setHistoryStepModel.SetStep(document, deserializeSpecific, document.HistoryService.DefaultStep, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // A cancelled load leaves the loading state the same way a failed one does, then
                // rethrows so the caller sees the cancellation.
                this._uiController.StopHistoryStepChange();
                this._layersManager.EndUpdate(document);
                throw;
            }
            // On error, the history change is stopped and the layer batch is ended.
            if (result != DocumentErrorsEnum.NoErrors)
            {
                this._uiController.StopHistoryStepChange();
                this._layersManager.EndUpdate(document);
                return result;
            }

            //Переворот, значит нужно посчитать заново ширину/высоту холста
            cancellationToken.ThrowIfCancellationRequested();
            // True only when the orientation really changed. In that case the image size is
            // updated, and the crop recalculation on the next lines reads that size.
            var orientationChanged = this.SetImageOrientation(document, this._setHistoryStepModel.Result.ImageOrientation);
            //Пересчитываем кроп, но только если поменялся размер кроп-холста
            var recalculatedCrop = CropHelper.ChangeCropCanvasSize(this._setHistoryStepModel.Result.CropAdjustment, 
                                                                    this._setHistoryStepModel.Result.PreferredCropImageSize, 
                                                                    document.ImageStorage.ImageInfo.ImageSize);
            // The crop stored in the step is rescaled from the crop image size it was saved with
            // to the current image size before it is compared with the document's crop.
            var cropChanged = await this.SetCropDescription(document, recalculatedCrop, cancellationToken);
            // True when any layer after loading is new, or has a different transform matrix or
            // mapping mode than recorded.
            var transformChanged = this.CheckImageTransform(transformMatrixes, document.Layers);
            await this.SetDocumentToNormalState(document, orientationChanged, cropChanged, transformChanged);
            return DocumentErrorsEnum.NoErrors;
        }

        /// <summary>
        /// A new model per step keeps parse state from carrying over. The active layer and its
        /// visible filters are recorded for the comparison at the end.
        /// </summary>
        private void Init<T>(T document) where T : IImageDocument
        {
            this._setHistoryStepModel = new SetHistoryStepModel(this._layersManager, this._historyStateLoader);
            var currentLayer = document.CurrentLayer;
            this._currentLayerID = currentLayer.ID;
            this._filtersIds = currentLayer.FiltersGroup.Filters
                                                        .Where(f => !f.IsHidden)
                                                        .Select(x => x.ID)
                                                        .ToList();
        }

        /// <summary>
        /// Example: with a record of {5: (M, Fit)}, layer 5 with matrix M and mode Fit gives false,
        /// layer 5 with another matrix gives true, and a layer 7 that was not recorded gives true.
        /// Only historyLayers are iterated, so layers removed by the step are not checked.
        /// </summary>
        private bool CheckImageTransform(IDictionary<uint, (System.Windows.Media.Matrix, MiplWrapper.ImageMappingModes)> layersMatrix,
                                         IReadOnlyCollection<ILayer> historyLayers)
        {
            return historyLayers.Any(x =>
            {
                if (layersMatrix.ContainsKey(x.ID))
                {
                    var (Item1, Item2) = layersMatrix[x.ID];
                    if (Item1.Equals(x.TransformMatrix))
                    {
                        (Item1, Item2) = layersMatrix[x.ID];
                        return !Item2.Equals(x.ImageMappingMode);
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// EndUpdate for this batch is called in the cancel and error paths of SetStepAsync and
        /// before cropping in SetCropDescription.
        /// </summary>
        private void SetDocumentToLoadingState<T>(T document) where T : IImageDocument
        {
            this._uiController.StartHistoryStepChange();
            this._layersManager.BeginUpdate(document);
        }

        /// <summary>
        /// Returns false without touching anything when the document already has this orientation.
        /// Otherwise the new flip/rotate info is set first, then handed to the renderer, brush
        /// service and layer manager, and the image size is recomputed from it last.
        /// </summary>
        public bool SetImageOrientation<T>(T document, MiplWrapper.ImageOrientationEnum imageOrientation) where T : IImageDocument
        {
            if (document.FlipRotateImageManager.FlipRotateInfo.GetImageOrientation() == imageOrientation)
            {
                return false;
            }
            document.FlipRotateImageManager.SetFlipRotateInfo(imageOrientation);
            _renderManager.SetImageOrientation(document.FlipRotateImageManager.FlipRotateInfo);
            _brushService.SetImageOrientation(document, document.FlipRotateImageManager.FlipRotateInfo);
            _layersManager.SetImageOrientation(document, document.FlipRotateImageManager.FlipRotateInfo, false);
            document.ImageStorage.UpdateImageSize(document.FlipRotateImageManager.FlipRotateInfo);
            return true;
        }

        /// <summary>
        /// Returns false when both crops are null or the stored one equals the new one. When none
        /// is stored yet, or the stored one differs, the layer batch is ended and the crop manager
        /// is awaited, and the method returns true.
        /// </summary>
        public async Task<bool> SetCropDescription<T>(T document, ICropAdjustment? cropAdjustment, CancellationToken cancellationToken) where T : IImageDocument
        {
            if (document.ImageStorage.CropAdjustment == null && cropAdjustment == null)
            {
                return false;
            }
            if (document.ImageStorage.CropAdjustment == null || !document.ImageStorage.CropAdjustment.Equals(cropAdjustment))
            {
                _layersManager.EndUpdate(document);
                await document.CropManager.CropImage(document, cropAdjustment, cancellationToken);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The history change flag is cleared before waiting for a render. The render uses the
        /// document's own cancellation token, not the one passed to SetStepAsync.
        /// </summary>
        private async Task SetDocumentToNormalState<T>(T document, bool orientationChanged, bool cropChanged, bool transformChanged) where T : IImageDocument
        {
            this._uiController.StopHistoryStepChange();
            await this._layersManager.ForceRenderCurrentStateWaitRenderAsync(document, document.CancellationToken);

            // A different active layer is selected through the layer manager. If it is the same
            // layer, only a filters-group event may be raised, because its filters may have
            // changed.
            var currentLayer = this._setHistoryStepModel.Result.CurrentLayer;
            if (currentLayer != null)
            {
                if (currentLayer.ID != this._currentLayerID)
                {
                    this._layersManager?.SetCurrentLayer(document, currentLayer.ID);
                }
                else
                {
                    this.RaiseFiltersGroupChanged(currentLayer);
                }
            }
            // Passes the IDs whose masks the parser replaced, together with the orientation flag.
            this._maskUpdater.UpdateMaskAndLayersPreview(document, this._layersManager, document.FlipRotateImageManager, 
                                                        this._setHistoryStepModel.Result.UpdateMaskPreviewLayoutList, orientationChanged);
            if (orientationChanged)
            {
                this._uiController.RaiseFlipRotateChanged(document.FlipRotateImageManager.FlipRotateInfo);
            }
            // Preset previews are refreshed once for any of the three kinds of change.
            if (orientationChanged || cropChanged || transformChanged)
            {
                this._uiController.UpdatePresetsPreview();
            }
        }

        /// <summary>
        /// Raises the event unless the visible filter IDs have the same count and none of the
        /// recorded IDs is missing. Example: record [1,2,3] and now [1,2,3,4] differ in count; now
        /// [1,2,4] leaves 3 unknown; both raise. A pure reorder such as [3,2,1] raises nothing.
        /// </summary>
        private void RaiseFiltersGroupChanged(ILayer currentLayer)
        {
            var currentFiltersIDs = currentLayer.FiltersGroup.Filters
                                                          .Where(f => !f.IsHidden)
                                                          .Select(x => x.ID).ToList();
            var unknownFilters = this._filtersIds.Except(currentFiltersIDs).ToList();
            if (this._filtersIds.Count == currentFiltersIDs.Count && !unknownFilters.Any())
            {
                return;
            }

            this._uiController?.RaiseFiltersGroupChanged(currentLayer.ID, currentLayer.FiltersGroup, null);
        }
    }
}
