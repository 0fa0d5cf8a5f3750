/*
 * Handles layer, filter, mask and effect edits on an image document, mostly by forwarding to the
 * matching base-class methods and adding lookups and follow-up steps around some of them. Several
 * methods first look up the layer or filter by ID and quietly return, or return null, when it is
 * not found. New layers created without a caller-supplied ID get a filter group built from the
 * first workspace in the shared workspaces list. Changing the current layer or moving a layer is
 * followed by refreshing which layers are enabled, based on the document's current layer. A canvas
 * size change is queued as an operation on the document's processing manager rather than applied
 * here.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Enums;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers.Layers;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Image;
using MiplWrapper;

namespace Common.Core.Managers.Special
{
    public class SimpleLayersManager : LayersManagerBase, ICommonLayersManager
    {
        /// <summary>
        /// Kept here as well as being passed to the base, so that CreateFilterGroup can read the
        /// first workspace from it.
        /// </summary>
        private readonly IWorkspacesList _workspacesList;

        public SimpleLayersManager(IFiltersInfo filterInfo, IWorkspacesList workspacesList, IFiltersGroupFactory filtersGroupFactory, IImageSizeCalculator imageSizeCalculator) :
            base(filterInfo, workspacesList, filtersGroupFactory, imageSizeCalculator)
        {
            _workspacesList = workspacesList;
        }

        #region Public methods

        /// <summary>
        /// The steps run in a fixed order: the layer is created, made current, and only then gets
        /// its initial filters, with the token passed to that last step.
        /// </summary>
        public ILayer InitImage(IImageDocument document, string cacheNameImageFile, string layerName, MiplImageData middleImage, CancellationToken cancellationToken)
        {
            ILayer layer = AddInitialImageLayer(document, cacheNameImageFile, layerName, false);
            SetCurrentLayerBase(document, layer.ID);
            AddInitialFilters(document, layer, cancellationToken);
            return layer;
        }

        public void SetLayerName(IImageDocument document, uint layerID, string name)
        {
            ILayer layer = GetLayer(document, layerID);
            if (layer == null)
                return;
            SetLayerNameBase(layer, name);
        }

        public IFilterDTO AddFilter(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter = null)
        {
            var layer = GetLayer(document, layerID);
            if (layer == null)
                return null;
            // Reached only when the layer exists; otherwise the caller gets null and no filter is
            // added.
            var filter = AddFilterBase(document, layerID, filterType, historyFilter);
            return filter;
        }

        public bool SetEffectParameter(IImageDocument document, IEffectDTO effect, double value)
        {
            // Only an effect named exactly "MIPLLensCorrectionEffect" passes true for
            // skipRecreateImage; every other name passes false. The method returns true in every
            // case.
            var skipRecreateImage = effect.EffectName == "MIPLLensCorrectionEffect";
            SetEffectParameterBase(document, effect, value, skipRecreateImage);
            return true;
        }

        public bool SetEffectParameter(IImageDocument document, IEffectDTO effect, IEffectDTO historyEffect)
        {
            // Same lens-correction rule as the value overload, applied when the parameter comes
            // from a history effect.
            var skipRecreateImage = effect.EffectName == "MIPLLensCorrectionEffect";
            SetEffectParameterBase(document, effect, historyEffect, skipRecreateImage);
            return true;
        }

        public void MoveFilter(IImageDocument document, uint layerID, uint filterID, uint moveOverFilterID)
        {
            var layer = GetLayer(document, layerID);
            if (layer == null)
                return;
            // Both the layer and the filter must resolve; if either is missing, nothing is moved.
            var filter = GetFilter(document, layerID, filterID);
            if (filter == null)
                return;
            MoveFilterBase(document, layerID, filterID, moveOverFilterID);
        }

        public void SetMask(IImageDocument document, ILayout layout, List<byte> mask)
        {
            SetMaskBase(document, layout, mask);
        }

        public void SetMaskFromStrokes(IImageDocument document, ILayout layout, MaskHistoryInfo maskHistoryInfo)
        {
            SetMaskFromStrokesBase(document, layout, maskHistoryInfo);
        }

        public void SetFilterEnabled(IImageDocument document, uint layerID, uint filterID, bool isEnable)
        {
            SetFilterEnabledBase(document, layerID, filterID, isEnable);
        }

        public void RemoveLayer(IImageDocument document, uint layerID)
        {
            RemoveLayerBase(document, layerID);
        }

        public void RemoveFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken)
        {
            var layer = GetLayer(document, layerID);
            // Unlike the other methods, this hands the base the layer object looked up here
            // instead of the raw ID.
            RemoveFilterBase(document, layer, filterID, cancellationToken);
        }

        public void SetFiltersAmount(IImageDocument document, uint layerID, double newAmount)
        {
            SetFiltersAmountBase(document, layerID, newAmount);
        }

        public void SetFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            SetFilterBlendModeBase(document, layerID, filterID, blendMode);
        }

        public void SetFilterOpacity(IImageDocument document, uint layerID, uint filterID, double opacity)
        {
            SetFilterOpacityBase(document, layerID, filterID, opacity);
        }

        public void SetParameterOptionalDataInfo(IImageDocument document, IEffectDTO effect, string optionalDataInfo)
        {
            SetParameterOptionalDataInfoBase(document, effect, optionalDataInfo);
        }

        public void SetParameterOptionalData(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken)
        {
            SetParameterOptionalDataBase(document, effect, optionalData, cancellationToken);
        }

        public void SetCurrentLayer(IImageDocument document, uint layerID)
        {
            SetCurrentLayerBase(document, layerID);
            // Must follow SetCurrentLayerBase, because it reads document.CurrentLayer after the
            // switch.
            ChangeLayersEnabled(document, document.CurrentLayer);
        }

        public virtual ILayer AddAdjustmentLayerAfterLayer(IImageDocument document, uint afterLayerID, CancellationToken cancellationToken, uint? id = null)
        {
            var layer = AddAdjustmentLayerAfterLayerBase(document, afterLayerID, id);
            // A supplied id skips filter-group creation, so only layers given a new ID get a group
            // built here.
            if (!id.HasValue)
                CreateFilterGroup(document, layer);
            return layer;
        }

        public virtual ILayer AddImageLayerAfterLayer(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken)
        {
            // Read before the null-image check; a null MiplImage returns null before any layer is
            // added.
            var hasHistoryId = parameters.HistoryId.HasValue;
            if (parameters.MiplImage == null)
                return null;
            var layer = AddImageLayerAfterLayerBase(document, parameters, cancellationToken, false);
            // Mirrors the adjustment-layer rule: a filter group is created only when no history ID
            // was given.
            if (!hasHistoryId)
                CreateFilterGroup(document, layer);
            return layer;
        }

        public void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID)
        {
            MoveLayerBase(document, layerID, moveOverLayerID);
            // Enabled states are refreshed after the reorder, still keyed to the current layer.
            ChangeLayersEnabled(document, document.CurrentLayer);
        }

        public void SetLayerOpacity(IImageDocument document, uint layerID, double opacity)
        {
            SetLayerOpacityBase(document, layerID, opacity);
        }

        public void SetLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            SetLayerBlendModeBase(document, layerID, blendMode);
        }

        public void SetTransformMatrixFromDocument(IImageDocument document, SetTransformMatrixParameters parameters)
        {
            // Sets the flag on the caller's own parameters object, so the caller sees
            // IsPreviewProcessing as true after this returns.
            parameters.IsPreviewProcessing = true;
            SetTransformMatrixBase(document, parameters);
        }

        public void ChangeCanvasSize(IImageDocument document, Size oldCanvasSize)
        {
            // ToList takes a snapshot of the layer sequence at this moment, so the queued
            // operation works on the layers present now. If ProcessingManager is null, no
            // operation is queued.
            var operation = new ChangeCanvasSizeOperation(oldCanvasSize, document.Layers.ToList());
            document.ProcessingManager?.EnqueueOperationMain(operation);
        }
        
        /// <summary>
        /// No preview image is loaded here; every call returns null whatever the path.
        /// </summary>
        protected override IPreviewImage LoadingPreview(string imagePath, CancellationToken cancellationToken)
        {
            return null;
        }

        #endregion

        #region Protected methods

        protected IFiltersGroupDTO CreateFilterGroup(IImageDocument document, ILayer layer)
        {
            // A null layer returns null before the workspaces are read.
            if (layer == null)
                return null;
            // Only the first workspace is used. An empty list gives a null workspace, which is
            // passed on to the base as-is.
            var workspace = _workspacesList.Workspaces.FirstOrDefault();
            return CreateFilterGroupBase(document, layer, workspace);
        }

        public void UpdateFilterGroup(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken)
        {
            // A null preset does nothing. Otherwise the preset is applied through
            // ForceSetPresetBase with false as its final argument.
            if (presetData != null)
                ForceSetPresetBase(document, layerID, presetData, cancellationToken, false);
        }

        public bool SetMaskFromSource(IImageDocument document, IMaskInfo maskSource, ILayout maskDestination, CancellationToken cancellationToken)
        {
            return SetMaskFromSourceBase(document, maskSource, maskDestination, cancellationToken);
        }
        
        #endregion
    }
}
