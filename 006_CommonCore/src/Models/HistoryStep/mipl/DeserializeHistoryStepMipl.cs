/*
 * Wraps DeserializeHistoryStepBaseMipl with the document state changes around restoring a history
 * step. Each SetHistoryStep snapshots the current layer's filter IDs, stops render operations and
 * enters a loading state, then delegates. canSetDocumentLoading picks whether the layers manager's
 * document load or the UI controller's history-step change is used. On an exception it leaves the
 * loading state and rethrows. Otherwise it leaves the loading state, selects the stored active
 * layer, raises a filter-group change if the filter IDs differ from the snapshot, restarts
 * rendering, waits for a render, and refreshes masks and flip-rotate previews.
 */
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Services;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using PListNet.Nodes;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Models.HistoryStep.mipl
{
	public class DeserializeHistoryStepMipl : IDeserializeHistoryStep
	{
		private readonly DeserializeHistoryStepBaseMipl _stepExt;
		private readonly ILayoutMaskUpdater _maskUpdater;
		private readonly ILayersManager _layersManager;
		private readonly IUIController _uiController;
		/// <summary>
		/// Each SetHistoryStep call overwrites this and RaiseFiltersGroupChanged reads it, so it
		/// must be set before the delegate runs.
		/// </summary>
		private List<uint> _filtersIds;

		public DeserializeHistoryStepMipl(IUIController uiController, ILayersManager layersManager, IBrushService brushService)
		{
			_uiController = uiController.OrThrowIfNull(nameof(uiController));
			_layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
			_stepExt = new DeserializeHistoryStepBaseMipl(brushService);
			_maskUpdater = new HistoryStepLayoutMaskUpdater();
		}

		/// <summary>
		/// Node-based path; the base overload does not catch, so parse errors reach the catch block
		/// here.
		/// </summary>
		public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, DictionaryNode rootNode, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T : IImageDocument
		{
			_filtersIds = document.CurrentLayer.FiltersGroup.Filters.Select(x => x.ID).ToList();
			SetDocumentToLoadingState(document, canSetDocumentLoading);
			IDeserializeHistoryStepResult result;
			try
			{
				// With ConfigureAwait(false) the rest of the method may continue off the captured
				// synchronization context.
				result = await _stepExt.SetHistoryStep(document, deserializeSpecific, renderManager, layersManager, rootNode, cancellationToken).ConfigureAwait(false);
			}
			catch
			{
				// Leaves the loading state on any exception, including cancellation, before
				// rethrowing.
				LeaveLoadingStateAfterError(document, canSetDocumentLoading, cancellationToken);
				throw;
			}
			// A result with an error code still goes through the normal-state restore.
			await SetDocumentToNormalState(document, result.CurrentLayerPosition, result.OrientationCanged, canSetDocumentLoading, cancellationToken).ConfigureAwait(false);
			return result;
		}


		/// <summary>
		/// Path-based path; the base logs non-cancellation errors and returns CommonError, so
		/// mostly cancellation arrives in the catch.
		/// </summary>
		public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, string pathToStep, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T : IImageDocument
		{
			_filtersIds = document.CurrentLayer.FiltersGroup.Filters.Select(x => x.ID).ToList();
			SetDocumentToLoadingState(document, canSetDocumentLoading);
			IDeserializeHistoryStepResult result;
			try
			{
				result = await _stepExt.SetHistoryStep(document, deserializeSpecific, renderManager, layersManager, pathToStep, cancellationToken).ConfigureAwait(false);
			}
			catch
			{
				LeaveLoadingStateAfterError(document, canSetDocumentLoading, cancellationToken);
				throw;
			}
			await SetDocumentToNormalState(document, result.CurrentLayerPosition, result.OrientationCanged, canSetDocumentLoading, cancellationToken).ConfigureAwait(false);
			return result;
		}


		/// <summary>
		/// Render operations stop here and restart only in SetDocumentToNormalState or
		/// LeaveLoadingStateAfterError.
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
		/// When cancelled, it only leaves the loading state: render operations stay stopped, and no
		/// layer selection, render or mask update happens.
		/// </summary>
		private async Task SetDocumentToNormalState<T>(T document, int currentLayerPos, bool orientationChanged, bool canSetDocumentLoading, CancellationToken cancellationToken) where T : IImageDocument
		{
			if (cancellationToken.IsCancellationRequested)
			{
				if (canSetDocumentLoading)
				{
					_layersManager.StopDocumentLoad();
				}
				else
				{
					_uiController.StopHistoryStepChange();
				}

				return;
			}

			if (canSetDocumentLoading)
			{
				_layersManager.StopDocumentLoad();
			}
			else
			{
				_uiController.StopHistoryStepChange();
			}

			// The active layer is selected after leaving the loading state and before rendering
			// restarts.
			SelectActiveLayer(document, currentLayerPos);

			document.ProcessingManager.StartAddRenderOperations();
			await _layersManager.ForceRenderCurrentStateWaitRenderAsync(document, cancellationToken).ConfigureAwait(false);

			// Masks are updated only after the awaited render completes.
			_maskUpdater.UpdateAllMask(document, _layersManager);
			if (orientationChanged)
			{
				_layersManager?.UpdateLayersPreviewAfterFlipRotate(document, document.FlipRotateImageManager.FlipRotateInfo);
				document.FlipRotateImageManager?.RaiseUIUpdate();
			}
		}

		/// <summary>
		/// Render operations are restarted only when the token is not cancelled.
		/// </summary>
		private void LeaveLoadingStateAfterError<T>(T document, bool canSetDocumentLoading, CancellationToken cancellationToken) where T : IImageDocument
		{
			if (canSetDocumentLoading)
			{
				_layersManager.StopDocumentLoad();
			}
			else
			{
				_uiController.StopHistoryStepChange();
			}

			if (!cancellationToken.IsCancellationRequested)
			{
				document.ProcessingManager.StartAddRenderOperations();
			}
		}

		/// <summary>
		/// Raises only when the filter count changed or a snapshot ID is missing. For example,
		/// [1,2,3] to [1,2,3,4] raises a change, while [1,2] to [2,1] does not.
		/// </summary>
		private void RaiseFiltersGroupChanged(ILayer currentLayer)
		{
			var srcfiltersIds = currentLayer.FiltersGroup.Filters.Select(x => x.ID).ToList();
			var deleted = _filtersIds.Except(srcfiltersIds).ToList();
			if (_filtersIds.Count == srcfiltersIds.Count && !deleted.Any())
			{
				return;
			}

			_uiController?.RaiseFiltersGroupChanged(currentLayer.ID, currentLayer.FiltersGroup, null);
		}

		private void SelectActiveLayer<T>(T document, int layerPos) where T : IImageDocument
		{
			ILayer layer = GetCurrentLayer(document, layerPos);

			if (layer != null)
			{
				_layersManager.SetCurrentLayer(document, layer.ID);
				RaiseFiltersGroupChanged(layer);
			}
		}

		/// <summary>
		/// Same mapping as the base: one is added when the first layer is hidden, and out-of-range
		/// positions fall back to the first layer. For example, position 0 in a masked document
		/// returns Layers[1].
		/// </summary>
		private ILayer GetCurrentLayer<T>(T document, int layerPos) where T : IImageDocument
		{
			int curLayer = layerPos;
			var layers = document.Layers;

			bool isMasked = layers.First().IsHidden;

			if (isMasked)
			{
				++curLayer;
			}

			ILayer layer = layers.First();

			if (curLayer >= 0 && curLayer < layers.Count)
			{
				layer = document.Layers.ToList()[curLayer];
			}

			return layer;
		}
	}
}
