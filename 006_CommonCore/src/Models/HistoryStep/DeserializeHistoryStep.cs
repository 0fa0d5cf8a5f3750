/*
 * Wraps the layer-by-layer history-step loader with document state handling. It first halts new
 * render operations and enters either document-load mode or history-step-change mode. It then
 * hands parsing to the inner loader and finally returns the document to normal. The current
 * layer's filter IDs are captured before loading, so a filters-group change is reported only when
 * the set of filters really differs after the active layer is restored. On an exception the mode
 * is ended and rendering restarted before the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Services;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
    public class DeserializeHistoryStep : IDeserializeHistoryStep
    {
        /// <summary>
        /// Built in the constructor from the brush service, so each wrapper owns its own inner
        /// loader; the wrapper only brackets its calls with state changes.
        /// </summary>
        private readonly IDeserializeHistoryStep _stepExt;
        private readonly ILayoutMaskUpdater _maskUpdater;
        private readonly ILayersManager _layersManager;
        private readonly IUIController _uiController;
        /// <summary>
        /// Filter IDs of the current layer, taken at the start of each SetHistoryStep call and
        /// compared in RaiseFiltersGroupChanged. This is instance state, so overlapping calls on
        /// one instance overwrite each other's capture.
        /// </summary>
        private List<uint> _filtersIds;

        public DeserializeHistoryStep(IUIController uiController, ILayersManager layersManager, IBrushService brushService)
        {
            _uiController = uiController.OrThrowIfNull(nameof(uiController));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _stepExt = new DeserializeHistoryStepBase(brushService);
            _maskUpdater = new HistoryStepLayoutMaskUpdater();
        }

        public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager,
            ILayersManager layersManager, DictionaryNode rootNode, CancellationToken cancellationToken, bool canSetDocumentLoading = true)
            where T : IImageDocument
        {
            // The IDs must be captured before the inner loader replaces the layer's filters group;
            // otherwise the later comparison would see no change.
            _filtersIds = new List<uint>(document.CurrentLayer.FiltersGroup.Filters.Select(x => x.ID));
            this.SetDocumentToLoadingState(document, canSetDocumentLoading);
            IDeserializeHistoryStepResult result;
            try
            {
                // The node overload of the inner loader lets every exception through, so any parse
                // failure lands in the catch below.
                result = await this._stepExt.SetHistoryStep(document, deserializeSpecific, renderManager, layersManager, rootNode, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch
            {
                // Ends the mode entered above and restarts render operations so the document is
                // not left blocked; the exception is then rethrown unchanged.
                this.LeaveLoadingStateAfterError(document, canSetDocumentLoading);
                throw;
            }
            // On cancellation only the loading or history-change state is ended and render
            // operations restarted.
            await this.SetDocumentToNormalState(document, result.CurrentLayerPosition, result.OrientationCanged, canSetDocumentLoading, cancellationToken)
                .ConfigureAwait(false);
            return result;
        }

        public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific,
                IRenderManager renderManager, ILayersManager layersManager, string pathToStep, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T : IImageDocument
        {
            _filtersIds = new List<uint>(document.CurrentLayer.FiltersGroup.Filters.Select(x => x.ID));
            this.SetDocumentToLoadingState(document, canSetDocumentLoading);
            IDeserializeHistoryStepResult result;
            try
            {
                // The path overload of the inner loader logs and swallows everything except
                // cancellation and returns an Unknown error result instead. This catch therefore
                // mostly sees cancellation, and the normal state is still restored after a failed
                // load.
                result = await this._stepExt.SetHistoryStep(document, deserializeSpecific, renderManager,
                        layersManager, pathToStep, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch
            {
                this.LeaveLoadingStateAfterError(document, canSetDocumentLoading);
                throw;
            }
            await this.SetDocumentToNormalState(document, result.CurrentLayerPosition, result.OrientationCanged, canSetDocumentLoading, cancellationToken)
                .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Render operations are stopped before the mode switch. The flag picks document-load mode
        /// on the layers manager or history-step-change mode on the UI controller, and the matching
        /// Stop call in both exit methods depends on the same flag.
        /// </summary>
        private void SetDocumentToLoadingState<T>(T document, bool canSetDocumentLoading) where T : IImageDocument
        {
            document.ProcessingManager.StopAddRenderOperations();
            if (canSetDocumentLoading)
            {
                _layersManager.StartDocumentLoad();
            }
            else
            {
                _uiController.StartHistoryStepChange();
            }
        }

        /// <summary>
        /// The steps run in a fixed order: end the mode, select the active layer, resume render
        /// operations, force a render and wait for it, then refresh every mask preview. When the
        /// orientation changed, the layer previews and the flip-rotate UI are refreshed last.
        /// </summary>
        private async Task SetDocumentToNormalState<T>(T document, int currentLayerPos, bool orientationChanged, bool canSetDocumentLoading, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            if (canSetDocumentLoading)
            {
                _layersManager.StopDocumentLoad();
            }
            else
            {
                _uiController.StopHistoryStepChange();
            }
            // Once cancelled, the loading state is still ended and render operations restarted,
            // but the rest of the cleanup below is skipped.
            if (cancellationToken.IsCancellationRequested)
            {
                document.ProcessingManager.StartAddRenderOperations();
                return;
            }
            this.SelectActiveLayer(document, currentLayerPos);
            document.ProcessingManager.StartAddRenderOperations(); 
            await this._layersManager.ForceRenderCurrentStateWaitRenderAsync(document, cancellationToken).ConfigureAwait(false);
            _maskUpdater.UpdateAllMask(document, _layersManager);
            if (orientationChanged)
            {
                _layersManager?.UpdateLayersPreviewAfterFlipRotate(document, document.FlipRotateImageManager.FlipRotateInfo);
                document.FlipRotateImageManager?.RaiseUIUpdate();
            }
        }

        private void LeaveLoadingStateAfterError<T>(T document, bool canSetDocumentLoading) where T : IImageDocument
        {
            if (canSetDocumentLoading)
            {
                _layersManager.StopDocumentLoad();
            }
            else
            {
                _uiController.StopHistoryStepChange();
            }
            document.ProcessingManager.StartAddRenderOperations();
        }

        /// <summary>
        /// A change is reported when the counts differ or any old ID is now missing. Example: old
        /// [1,2,3] and new [1,2,4] give Except = [3], so a change; old [1,2] and new [1,2,3] give
        /// an empty Except but counts 2 and 3, so a change. Old [1,2] and new [2,1] count as
        /// unchanged because order is ignored.
        /// </summary>
        private void RaiseFiltersGroupChanged(ILayer currentLayer)
        {
            List<uint> crntlstIds = currentLayer.FiltersGroup.Filters.Select(x => x.ID).ToList();
            List<uint> lstInterest = _filtersIds.Except(crntlstIds).ToList();
            bool isListChanged = _filtersIds.Count != crntlstIds.Count || lstInterest.Any();
            if (!isListChanged)
            {
                return;
            }
            _uiController?.RaiseFiltersGroupChanged(currentLayer.ID, currentLayer.FiltersGroup);
        }

        private void SelectActiveLayer<T>(T document, int layerPos) where T : IImageDocument
        {
            var currentLayer = GetCurrentLayer(document, layerPos);
            if (currentLayer != null)
            {
                this._layersManager.SetCurrentLayer(document, currentLayer.ID);
                RaiseFiltersGroupChanged(currentLayer);
            }
        }

        /// <summary>
        /// The index is shifted by one past a hidden first layer, so index 0 with a hidden first
        /// layer selects Layers[1]. An index that is out of range after the shift falls back to the
        /// first layer, and an empty layer list makes First throw.
        /// </summary>
        private ILayer GetCurrentLayer<T>(T document, int layerPos) where T : IImageDocument
        {
            var position = layerPos;
            var layers = document.Layers;
            if (layers.First().IsHidden)
            {
                position++;
            }
            var currentLayer = layers.First();
            if (position >= 0 && position < layers.Count)
            {
                currentLayer = document.Layers.ToList()[position];
            }
            return currentLayer;
        }
    }
}
