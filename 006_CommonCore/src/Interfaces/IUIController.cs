/*
 * Defines the notifications the core raises when the document, its layers, filters, effects,
 * masks, history, workspaces or rendering change. Most members are Raise methods that carry the
 * IDs or objects of what changed. Start and Stop pairs frame document loading and history step
 * changes, and a separate pair shows and hides progress.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Обновляет состояние объектов (вью моделей) экрана
	/// </summary>
	public interface IUIController
	{
		void DevelopParametersChanged(double value, DevelopParametersEnum type);
		void HistoryCurrentStepChanged(string fileName);
		void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> list);
		void HistoryUserChangedStep(bool canUpdate);
		void ImageMappingModeChanged(ImageMappingModes mode);
		void RaiseCropOperationFinished();
		void RaiseCurrentDocumentChanged(IImageDocument imageDocument);
		void RaiseCurrentFilterChanged(IFilterDTO filter);
		void RaiseCurrentLayerChanged(ILayer layer);
		void RaiseCurrentLayoutChanged(ILayout layout);
		void RaiseDocumentContentChanged();

		/// <summary>
		/// Identifies the effect by its layer and filter IDs and passes the updated effect object.
		/// </summary>
		void RaiseEffectUpdated(uint layerID, uint filterID, IEffectDTO updatedEffect);

		void RaiseFilterChanged(ILayer layer, IFilterDTO filter);
		void RaiseFilterMaskChanged(uint idFilter, BitmapSource imageMask);
		/// <summary>
		/// Carries the layer, the moved filter and the filter it was moved over, all by ID.
		/// </summary>
		void RaiseFilterMoved(uint layerID, uint filterID, uint movedOverFilterID);
		void RaiseFilterRemoved(uint layerID, uint removedFilterID);
		void RaiseFiltersAmountChanged(ILayer layer, double amount);
		/// <summary>
		/// scrollToFilter is optional and defaults to null.
		/// </summary>
		void RaiseFiltersGroupChanged(uint layerID, IFiltersGroupDTO presetData, IFilterDTO scrollToFilter = null);
		void RaiseFiltersInLayerChanged(ILayer layer);
		void RaiseFilterUpdated(uint layerID, IFilterDTO updatedFilter);
		void RaiseFlipRotateChanged(FlipRotateInfo flipRotateInfo);
		void RaiseFlipRotateReseted();

		/// <summary>
		/// Убирает секундомер и закрывает прогресс-бар
		/// </summary>
		void RaiseHideProgress();
		void RaiseImageLoadStateChanged(ImageLoadState state);
		void RaiseEditingEnabledChanged(bool state);
		/// <summary>
		/// The new layer comes with the ID of the layer it is placed after.
		/// </summary>
		void RaiseLayerAdded(ILayer layer, uint afterLayerID);
		void RaiseLayerBlendModeChanged(ILayer layer, MiplBlendMode blendMode);
		void RaiseLayerEnabledChanged(ILayer layer);
		void RaiseLayerMaskChanged(uint idLayer, BitmapSource imageMask);
		void RaiseLayerMoved(uint layerID, uint movedOverLayerID);
		void RaiseLayerNameChanged(uint layerID, string name);
		void RaiseLayerOpacityChanged(ILayer layer, double opacite);
		void RaiseLayerPreviewImageChanged(uint uid);
		void RaiseLayerRemoved(uint removedLayerID);
		void RaiseReinitBrush(uint filterId);

		/// <summary>
		/// Запускает секундомер и показывает прогресс-бар
		/// </summary>
		void RaiseShowProgress(string message);
		void RaiseWorkspacesListChanged();
		/// <summary>
		/// StartDocumentLoad and StopDocumentLoad form a pair, as do StartHistoryStepChange and
		/// StopHistoryStepChange.
		/// </summary>
		void StartDocumentLoad();

		void StartHistoryStepChange();
		void StopDocumentLoad();
		void NotifyHistoryLoaded();

		void StopHistoryStepChange();
		void UpdatePresetsPreview();
		void RaiseRenderStarted();
		void RaiseRenderFinished();
		void LoadNewGroupPreset();
	}
}
