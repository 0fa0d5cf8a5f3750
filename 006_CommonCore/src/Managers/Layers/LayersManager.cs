/*
 * Turns layer, filter, effect and mask edits on an image document into calls to the inherited
 * *Base methods of LayersManagerBase, then raises the matching notifications on the UI controller.
 * Most edits follow one pattern: open an update bracket with BeginUpdate, call the base method,
 * close it with EndUpdate or EndUpdateWaitRenderAsync, mark the layer's preset or workspace as
 * changed, then raise events. Shared instance state covers the cold/hot pixel display flags and
 * their saved snapshot, the ID of a temporary clone-and-stamp layer, and the last overlay pixel
 * type. Clone and stamp needs PrepareCloneAndStampAsync first, then either
 * CompleteCloneAndStampAsync or CancelCloneAndStampAsync. Mask updates are routed by whether the
 * layout is a layer or a filter, and each route passes its own callback that raises the
 * mask-changed event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Operations;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models;
using Common.Infrastructure.Models.FlipRotate;
using Common.Native.Models;
using MiplWrapper;

namespace Common.Core.Managers.Layers
{
  public class LayersManager : LayersManagerBase, ILayersManager, ICommonLayersManager, IDisposable
  {
    /// <summary>
    /// Receives every change notification raised here; events are raised after the base call and,
    /// where there is one, after the update bracket closes.
    /// </summary>
    private readonly global::Common.Core.Interfaces.IUIController _uiController;
    /// <summary>
    /// Told about a document update only when a cached mask finishes rebuilding (see
    /// LayerMaskChanged and FilterMaskChanged); a null value is tolerated there.
    /// </summary>
    private readonly global::Common.Core.Interfaces.IBindManager _bindManager;
    /// <summary>
    /// Read only by CreateFilterGroup, which takes the first workspace in the list as the active
    /// one.
    /// </summary>
    private readonly IWorkspacesList _workspaceList;
    /// <summary>
    /// ID of the temporary layer added by PrepareCloneAndStampAsync. It is null when no session is
    /// open or when adding that layer returned null, and it is cleared by both
    /// CompleteCloneAndStampAsync and CancelCloneAndStampAsync.
    /// </summary>
    private uint? _cloneAndStampLayerID;
    /// <summary>
    /// Current cold/hot pixel display state as last set through SetShowColdPixels and
    /// SetShowHotPixels, which skip the base call when the value would not change.
    /// </summary>
    private bool _doShowColdPixels;
    private bool _doShowHotPixels;
    /// <summary>
    /// Snapshot of the two display flags, taken by SaveColdHotPixels and PrepareCloneAndStampAsync
    /// and read back when pixels are hidden and later restored.
    /// </summary>
    private bool _lastDoShowColdPixels;
    private bool _lastDoShowHotPixels;
    /// <summary>
    /// Starts at the enum's default value, so the first SetOverlayPixelsType call with that value
    /// does nothing.
    /// </summary>
    private OverlayPixelsTypeEnum _currentOverlayPixelsType;

    /// <summary>
    /// Protected, so instances come only from derived types.
    /// </summary>
    protected LayersManager(global::Common.Core.Interfaces.IUIController uiController, global::Common.Core.Interfaces.IBindManager bindManager, IFiltersInfo filtersInfo, IWorkspacesList workspaceList, IFiltersGroupFactory filtersGroupFactory, ImageSizeCalculator imageSizeCalculator)
      : base(filtersInfo, workspaceList, filtersGroupFactory, imageSizeCalculator)
    {
      this._workspaceList = workspaceList;
      this._uiController = uiController;
      this._bindManager = bindManager;
      this._lastDoShowHotPixels = false;
    }

    /// <summary>
    /// Base selection comes first, so document.CurrentLayer, CurrentLayout and CurrentFilter
    /// already hold the new values when the events below read them.
    /// </summary>
    public void SetCurrentLayer(IImageDocument document, uint layerID)
    {
      this.SetCurrentLayerBase(document, layerID);
      this.BeginUpdate(document);
      // Raises an enabled-changed event for each layer that ChangeLayersEnabled returns, inside
      // the update bracket; the current-item events wait until the bracket is closed.
      foreach (ILayer layer in this.ChangeLayersEnabled(document, document.CurrentLayer))
      {
        this._uiController.RaiseLayerEnabledChanged(layer);
      }
      this.EndUpdate(document);
      this._uiController.RaiseCurrentLayerChanged(document.CurrentLayer);
      this._uiController.RaiseCurrentLayoutChanged(document.CurrentLayout);
      this._uiController.RaiseCurrentFilterChanged(document.CurrentFilter);
      this._uiController.RaiseFiltersGroupChanged(layerID, document.CurrentLayer.FiltersGroup, (IFilterDTO) null);
    }

    /// <summary>
    /// Unlike SetCurrentLayer, this touches no layer enabled states and raises no filters-group
    /// event.
    /// </summary>
    public void SetCurrentLayout(IImageDocument document, uint layoutID)
    {
      this.SetCurrentLayoutBase(document, layoutID);
      this._uiController.RaiseCurrentLayoutChanged(document.CurrentLayout);
      this._uiController.RaiseCurrentFilterChanged(document.CurrentFilter);
    }

    /// <summary>
    /// The document's loaded image becomes its base layer with the initial filters, made current;
    /// the layer and its filters reach the engine as one batch and the task ends once rendered.
    /// </summary>
    public virtual async Task<ILayer> LoadImageWaitRenderAsync(IImageDocument document, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument, CancellationToken cancellationToken)
    {
      // This bracket is not closed in this method. SetCurrentLayer opens and closes its own nested
      // bracket, and the outer one is closed by ForceRenderCurrentStateWaitRenderAsync, which
      // calls EndUpdateWaitRenderAsync.
      this.BeginUpdate(document);
      ILayer layer = this.AddInitialImageLayer(document, cacheNameImageFile, layerName, false);
      this.AddInitialFilters(document, layer, cancellationToken);
      this.SetCurrentLayer(document, layer.ID);
      await this.ForceRenderCurrentStateWaitRenderAsync(document, cancellationToken).ConfigureAwait(false);
      return layer;
    }

    public virtual ILayer AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken)
    {
      return this.AddAdjustmentLayerAfterLayer(document, document.CurrentLayer.ID, cancellationToken);
    }

    /// <summary>
    /// A supplied id means the layer keeps that ID and gets no new filter group; only a layer
    /// created without an id gets one from CreateFilterGroup.
    /// </summary>
    public virtual ILayer AddAdjustmentLayerAfterLayer(IImageDocument document, uint afterLayerID, CancellationToken cancellationToken, uint? id = null)
    {
      ILayer layer = this.AddAdjustmentLayerAfterLayerBase(document, afterLayerID, id);
      if (!id.HasValue)
        this.CreateFilterGroup(document, layer);
      // The added event is raised before the layer becomes current, so handlers see it while the
      // previous layer is still current.
      this._uiController.RaiseLayerAdded(layer, afterLayerID);
      this.SetCurrentLayer(document, layer.ID);
      return layer;
    }

    public virtual ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, string fileName, CancellationToken cancellationToken)
    {
      return this.AddImageLayerAfterLayer(document, new AddImageLayerParameters(image, layerName, fileName, document.CurrentLayer.ID, false, false), cancellationToken);
    }

    public virtual ILayer AddImageLayerAfterLayer(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken)
    {
      // Computed before the null-image check, but it is used only once the layer exists: without a
      // HistoryId the layer gets a fresh filter group.
      bool isNewLayer = !parameters.HistoryId.HasValue;
      // A missing image returns null before any document state or event is touched.
      if (parameters.MiplImage == null)
        return (ILayer) null;
      ILayer layer = this.AddImageLayerAfterLayerBase(document, parameters, cancellationToken, false);
      if (isNewLayer)
        this.CreateFilterGroup(document, layer);
      this._uiController.RaiseLayerAdded(layer, parameters.LayerAfterId);
      this.SetCurrentLayer(document, layer.ID);
      return layer;
    }

    public void AddCopyAdjustmentLayerAfter(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken)
    {
      // The whole copy, including the events raised in ApplyChangesToCopy, runs inside one update
      // bracket.
      this.BeginUpdate(document);
      ILayer layerTo = this.AddCopyAdjustmentLayerWithInitialFilterBase(document, layerToCopy, cancellationToken);
      this.ApplyChangesToCopy(document, layerToCopy, layerTo, cancellationToken);
      this.EndUpdate(document);
    }

    public void AddCopyImageLayerAfter(IImageDocument document, ILayer layerToCopy, IMiplImage image, CancellationToken cancellationToken)
    {
      this.BeginUpdate(document);
      ILayer layerTo = this.AddCopyImageLayerWithInitialFilterBase(document, layerToCopy, image, cancellationToken);
      this.ApplyChangesToCopy(document, layerToCopy, layerTo, cancellationToken);
      this.EndUpdate(document);
    }

    /// <summary>
    /// Order matters: the target layer gets a filter group first, then the source's filters are
    /// forced onto it, then its mask is copied from the source.
    /// </summary>
    protected void ApplyChangesToCopy(IImageDocument document, ILayer layerFrom, ILayer layerTo, CancellationToken cancellationToken)
    {
      this.CreateFilterGroup(document, layerTo);
      this.ForceSetPresetBase(document, layerTo.ID, layerFrom.FiltersGroup, cancellationToken, true);
      this.SetMaskBase(document, layerTo, layerFrom.Mask);
      // Reapplies the target layer's own blend mode through the public setter, which also raises
      // the blend-mode event and marks the preset as changed.
      this.SetLayerBlendMode(document, layerTo.ID, layerTo.BlendMode);
      this._uiController.RaiseLayerAdded(layerTo, layerFrom.ID);
      this.SetCurrentLayer(document, layerTo.ID);
      this._uiController.RaiseFiltersGroupChanged(layerTo.ID, layerTo.FiltersGroup, null);
    }

    public IEffectDTO GetDcpEffect(IFiltersGroupDTO filtersGroup, bool isRaw)
    {
      return this.GetDcpEffectBase(filtersGroup, isRaw);
    }

    public void RemoveLayer(IImageDocument document, uint layerID)
    {
      // The base call returns the layer that should become current, or null. The removal event is
      // raised in both cases, after any current-layer change.
      ILayer currentLayer = this.RemoveLayerBase(document, layerID);
      if (currentLayer != null)
        this.SetCurrentLayer(document, currentLayer.ID);
      this._uiController.RaiseLayerRemoved(layerID);
    }

    public uint RemoveLayers(IImageDocument document, bool onlyVisible)
    {
      // The base layer is never selected. With onlyVisible, only layers whose LayerEnabled is
      // Enabled are removed; otherwise every non-base layer is. The IDs are copied to an array
      // first, so document.Layers can change while the loop runs.
      uint[] layers = !onlyVisible ? document.Layers.Where<ILayer>((Func<ILayer, bool>) (l => !l.IsBaseLayer)).Select<ILayer, uint>((Func<ILayer, uint>) (l => l.ID)).ToArray<uint>() : document.Layers.Where(l => l.LayerEnabled == LayerEnabledEnum.Enabled && !l.IsBaseLayer).Select(l => l.ID).ToArray<uint>();
      ILayer layer = (ILayer) null;
      for (int index = 0; index < layers.Length; ++index)
      {
        // Only the result of the last call is kept. For example, with layers 1 (base), 5 and 7,
        // the loop removes 5 and then 7 and returns the ID of the layer returned by removing 7.
        layer = this.RemoveLayerBase(document, layers[index]);
        this._uiController.RaiseLayerRemoved(layers[index]);
      }
      // No layers removed, or a null result from the last removal, gives 0. Unlike RemoveLayer,
      // this never calls SetCurrentLayer, so selecting the returned ID is up to the caller.
      if (layer == null)
        return 0;
      return layer.ID;
    }

    public void RemoveFilter(IImageDocument document, uint filterID, CancellationToken cancellationToken)
    {
      this.RemoveFilter(document, document.CurrentLayer.ID, filterID, cancellationToken);
    }

    public void RemoveAllFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
    {
      // The layer is fetched before the filters go, so the events below read its filters group
      // after the removal.
      ILayer layer = this.GetLayer(document, layerID);
      this.BeginUpdate(document);
      this.RemoveAllFiltersBase(document, layer, cancellationToken);
      this.EndUpdate(document);
      // Both flags are set after the bracket closes; each raises FiltersInLayerChanged only the
      // first time it flips.
      this.SetIsPresetChangedAfterChangedFilters(layer);
      this.SetIsWorkspaceChangedAfterChangedFilters(layer);
      this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, (IFilterDTO) null);
    }

    public void RemoveFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken)
    {
      ILayer layer = this.GetLayer(document, layerID);
      this.BeginUpdate(document);
      this.RemoveFilterBase(document, layer, filterID, cancellationToken);
      this.EndUpdate(document);
      this.SetIsPresetChangedAfterChangedFilters(layer);
      this.SetIsWorkspaceChangedAfterChangedFilters(layer);
      // Two events: the removed filter's ID first, then the whole updated filters group.
      this._uiController.RaiseFilterRemoved(layerID, filterID);
      this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, (IFilterDTO) null);
    }

    public void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID)
    {
      this.BeginUpdate(document);
      this.MoveLayerBase(document, layerID, moveOverLayerID);
      // The layer list returned here is discarded, so a move raises no per-layer enabled-changed
      // events, unlike SetCurrentLayer.
      this.ChangeLayersEnabled(document, document.CurrentLayer);
      this.EndUpdate(document);
      this._uiController.RaiseLayerMoved(layerID, moveOverLayerID);
    }

    public void SetLayerOpacity(IImageDocument document, uint layerID, double opacity)
    {
      this.SetLayerOpacityBase(document, layerID, opacity);
      this._uiController.RaiseLayerOpacityChanged(this.GetLayer(document, layerID), opacity);
    }

    public void SetFilterOpacity(IImageDocument document, uint layerID, uint filterID, double opacity)
    {
      this.SetFilterOpacityBase(document, layerID, filterID, opacity);
      // The layer and filter are looked up again after the base call, so handlers get the updated
      // objects.
      this._uiController.RaiseFilterChanged(this.GetLayer(document, layerID), (IFilterDTO) this.GetFilter(document, layerID, filterID));
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    public void SetFiltersAmount(IImageDocument document, uint layerID, double newAmount)
    {
      ILayer resultLayer = this.SetFiltersAmountBase(document, layerID, newAmount);
      // A null result from the base call means no event is raised.
      if (resultLayer == null)
        return;
      this._uiController.RaiseFiltersAmountChanged(resultLayer, newAmount);
    }

    public void SetLayerOriginalTextureModyfied(IImageDocument document, uint layerID)
    {
      ILayer layer = this.GetLayer(document, layerID);
      this.SetLayerOriginalTextureModifiedBase(layer);
    }

    public void SetMaskFromStrokes(IImageDocument document, ILayout layout, MaskHistoryInfo maskHistoryInfo)
    {
      this.SetMaskFromStrokesBase(document, layout, maskHistoryInfo);
    }

    public void SetFilterEnabled(IImageDocument document, uint layerID, uint filterID, bool isEnable)
    {
      this.SetFilterEnabledBase(document, layerID, filterID, isEnable);
      this._uiController.RaiseFilterChanged(this.GetLayer(document, layerID), (IFilterDTO) this.GetFilter(document, layerID, filterID));
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    /// <summary>
    /// Both extra-filter toggles run inside a single bracket and raise no UI events or preset
    /// flags.
    /// </summary>
    public void SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID)
    {
      this.BeginUpdate(document);
      this.SetAllFilterDisableForExtraFilterBase(document, layerID);
      this.EndUpdate(document);
    }

    public void SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID)
    {
      this.BeginUpdate(document);
      this.SetAllFilterEnableForExtraFilterBase(document, layerID);
      this.EndUpdate(document);
    }

    public IFiltersGroupDTO CloneFiltersGroupForNewPreset(IImageDocument document, uint layerID)
    {
      return this.CloneFiltersGroupForNewPresetBase(document, layerID);
    }

    public void SetLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode)
    {
      this.SetLayerBlendModeBase(document, layerID, blendMode);
      this._uiController.RaiseLayerBlendModeChanged(this.GetLayer(document, layerID), blendMode);
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    /// <summary>
    /// The preview variants and ReturnBlendModeAfterPreview only call the base; they raise no
    /// events and leave the preset flag alone, unlike SetLayerBlendMode and SetFilterBlendMode.
    /// </summary>
    public void PreviewLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode)
    {
      this.PreviewLayerBlendModeBase(document, layerID, blendMode);
    }

    public void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
    {
      this.PreviewFilterBlendModeBase(document, layerID, filterID, blendMode);
    }

    public void ReturnBlendModeAfterPreview(IImageDocument document, uint layerID, MiplBlendMode blendMode)
    {
      this.ReturnBlendModeAfterPreviewBase(document, layerID, blendMode);
    }

    public void SetFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
    {
      this.SetFilterBlendModeBase(document, layerID, filterID, blendMode);
      // The preset is marked before the filter lookup, so it is flagged even when the filter is
      // not found and no update event follows.
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
      IFilterDTO filter = this.GetFilter(document, layerID, filterID);
      if (filter == null)
        return;
      this._uiController.RaiseFilterUpdated(layerID, filter);
    }

    public void ChangeLayerEnabled(IImageDocument document, uint layerID)
    {
      this.ChangeLayerEnabledBase(document, layerID);
      this._uiController.RaiseLayerEnabledChanged(this.GetLayer(document, layerID));
    }

    public void SetFilterWrapped(IImageDocument document, uint layerID, uint filterID, bool isFilterWrapped)
    {
      this.SetFilterWrappedBase(document, layerID, filterID, isFilterWrapped);
      this._uiController.RaiseFilterChanged(this.GetLayer(document, layerID), (IFilterDTO) this.GetFilter(document, layerID, filterID));
    }

    public virtual void UpdateFilterGroup(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken)
    {
      // A null preset returns before any bracket is opened.
      if (presetData == null)
        return;
      this.BeginUpdate(document);
      IFiltersGroupDTO filtersGroup = this.SetPresetBase(document, layerID, presetData, cancellationToken);
      this.EndUpdate(document);
      // No event unless the base returns a group. This path does not set the preset or workspace
      // flags.
      if (filtersGroup == null)
        return;
      this._uiController.RaiseFiltersGroupChanged(layerID, filtersGroup, (IFilterDTO) null);
    }

    public bool SetMaskFromSource(IImageDocument document, IMaskInfo maskSource, ILayout maskDestination, CancellationToken cancellationToken)
    {
      return this.SetMaskFromSourceBase(document, maskSource, maskDestination, cancellationToken);
    }

    public virtual void SetWorkspace(IImageDocument document, IDispatcher dispatcher, uint layerID, string workspaceId, CancellationToken cancellationToken)
    {
      this.BeginUpdate(document);
      IFiltersGroupDTO filtersGroup = this.SetWorkspaceBase(document, layerID, workspaceId, cancellationToken);
      this.EndUpdate(document);
      if (filtersGroup != null)
        this._uiController.RaiseFiltersGroupChanged(layerID, filtersGroup, (IFilterDTO) null);
      // Runs an empty action through the dispatcher after the filters-group event and before the
      // preset flag is set; only the preset flag is marked here, not the workspace flag.
      dispatcher.Invoke((Action) (() => {}));
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    public void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID)
    {
      this.PrepareFilterDodgeBurnBase(document, layerID, filterDodgeBurnID);
    }

    public IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn)
    {
      return this.GetFilterDodgeBurnBase(filterDodgeBurn);
    }

    public List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer)
    {
      return this.GetFiltersListDodgeBurnBase(parentLayer);
    }

    public IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
    {
      // Both lens-correction getters share one base call; the final flag chooses whether a missing
      // filter is created (true) or not (false).
      return this.GetLensCorrectionBase(document, layerID, cancellationToken, false);
    }

    public IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
    {
      return this.GetLensCorrectionBase(document, layerID, cancellationToken, true);
    }

    public bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID)
    {
      return this.IsCanContainLensCorrectionFilterBase(document, layerID);
    }

    public Task<bool> GetLayerHasSkyAsync(IImageDocument document, uint layerID)
    {
      return this.GetLayerHasSkyBaseAsync(document, layerID);
    }

    public Task<bool> GetLayerHasSkinAsync(IImageDocument document, uint layerID)
    {
      return this.GetLayerHasSkinBaseAsync(document, layerID);
    }

    public Task<bool> GetLayerHasPortraitAsync(IImageDocument document, uint layerID)
    {
      return this.GetLayerHasPortraitBaseAsync(document, layerID);
    }

    public void SetImageOrientation(IImageDocument document, FlipRotateInfo flipRotateInfo, bool isUpdatePreviewsAndMasks)
    {
      ImageOrientationEnum orientation = flipRotateInfo.GetImageOrientation();
      // The orientation is always stored; previews and masks are transformed only when
      // isUpdatePreviewsAndMasks is true.
      this.SetImageOrientationBase(document, orientation);
      if (!isUpdatePreviewsAndMasks)
        return;
      this.UpdateLayersPreviewAfterFlipRotate(document, flipRotateInfo);
      this.UpdateMasksPreviewAfterFlipRotate(document, flipRotateInfo);
    }

    public void SelectFilter(IImageDocument document, uint filterID)
    {
      IFilterDTO filter = this.SelectFilterBase(document, filterID);
      // The selected filter is passed as the current layout too, because a filter also serves as
      // an ILayout (see LayoutMaskUpdate).
      this._uiController.RaiseCurrentLayoutChanged((ILayout) filter);
      this._uiController.RaiseCurrentFilterChanged(filter);
    }

    public IFilterDTO AddFilter(IImageDocument document, FilterType filterType)
    {
      return this.AddFilter(document, document.CurrentLayer.ID, filterType);
    }

    public virtual IFilterDTO AddFilter(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter = null)
    {
      ILayer layer = this.GetLayer(document, layerID);
      // An unknown layer returns null before any bracket is opened.
      if (layer == null)
        return (IFilterDTO) null;
      this.BeginUpdate(document);
      IFilterDTO filterDto = this.AddFilterBase(document, layerID, filterType, historyFilter);
      this.EndUpdate(document);
      // When the base returns null, no flags change and no event is raised. Otherwise the new
      // filter goes with the group event.
      if (filterDto != null)
      {
        this.SetIsPresetChangedAfterChangedFilters(layer);
        this.SetIsWorkspaceChangedAfterChangedFilters(layer);
        this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, filterDto);
      }
      return filterDto;
    }

    public bool CheckFilterExist(IImageDocument document, FilterType filterType)
    {
      // Checks filters on every layer and returns true at the first match; a document with no
      // matching filter, or no layers, gives false.
      foreach (ILayer layer in document.Layers)
      {
        if (layer.FiltersGroup.Filters.FirstOrDefault<IFilterDTO>((Func<IFilterDTO, bool>) (x => x.FilterType == filterType)) != null)
          return true;
      }
      return false;
    }

    public void SetLayerName(IImageDocument document, uint layerID, string name)
    {
      ILayer layer = this.GetLayer(document, layerID);
      if (layer == null)
        return;
      this.SetLayerNameBase(layer, name);
      this._uiController.RaiseLayerNameChanged(layerID, name);
    }

    /// <summary>
    /// The snapshot records the current flags. DisableColdHotPixels and RestoreColdHotPixels act on
    /// this snapshot, not on the live flags, so it must be taken first, as
    /// BackupDisableColdHotPixels does.
    /// </summary>
    public void SaveColdHotPixels()
    {
      this._lastDoShowColdPixels = this._doShowColdPixels;
      this._lastDoShowHotPixels = this._doShowHotPixels;
    }

    /// <summary>
    /// Example: cold shown and hot hidden when the snapshot was taken gives (true, false), so this
    /// hides only cold pixels and RestoreColdHotPixels later shows only cold pixels again.
    /// </summary>
    public void DisableColdHotPixels(IImageDocument document)
    {
      if (this._lastDoShowColdPixels)
        this.SetShowColdPixels(document, false);
      if (!this._lastDoShowHotPixels)
        return;
      this.SetShowHotPixels(document, false);
    }

    public void RestoreColdHotPixels(IImageDocument document)
    {
      if (this._lastDoShowColdPixels)
        this.SetShowColdPixels(document, true);
      if (!this._lastDoShowHotPixels)
        return;
      this.SetShowHotPixels(document, true);
    }

    public async Task<ILayout> SetLuminosityMaskAsync(IImageDocument document, uint layerID)
    {
      // A null layout is returned unchanged, with no processor copy and no mask update.
      ILayout layout = await this.SetLuminosityMaskBaseAsync(document, layerID);
      if (layout != null)
      {
        // The processor is copied from the zoom view before the mask update. The update then runs
        // as a cache update (isCacheMask true), which skips the mask-state change and later
        // notifies the bind manager.
        await this.CopyProcessorFromZoomAsync(document);
        ILayer layer = layout as ILayer;
        if (layer != null)
          this.LayerMaskUpdate(document, layer, false, true);
        IFilterDTO filter = layout as IFilterDTO;
        if (filter != null)
          this.FilterMaskUpdate(document, filter, false, true);
      }
      return layout;
    }

    public async Task<uint> PrepareCloneAndStampAsync(IImageDocument document, uint layerID, CancellationToken cancellationToken)
    {
      // No image means no bracket, no change to the pixel flags, and 0 as the result.
      IMiplImage image = await this.PrepareCloneAndStampBaseAsync(document);
      if (image == null)
        return 0;
      this.BeginUpdate(document);
      // Overwrites any snapshot taken earlier by SaveColdHotPixels; CompleteCloneAndStampAsync and
      // CancelCloneAndStampAsync restore from this one.
      this._lastDoShowColdPixels = this._doShowColdPixels;
      this._lastDoShowHotPixels = this._doShowHotPixels;
      if (this._lastDoShowColdPixels)
        this.SetShowColdPixels(document, false);
      if (this._lastDoShowHotPixels)
        this.SetShowHotPixels(document, false);
      // The temporary layer is inserted after layerID. A null result from the base leaves the
      // field null, and the method then returns 0.
      this._cloneAndStampLayerID = this.AddImageLayerWithInitialFilterBase(document, new AddImageLayerParameters(image, "clone_and_stamp", string.Empty, layerID, false, true), cancellationToken)?.ID;
      // Closes the bracket opened above and waits for the render before returning the ID.
      await this.EndUpdateWaitRenderAsync(document, cancellationToken);
      return this._cloneAndStampLayerID ?? 0U;
    }

    public Task<IMiplImage> GetCloneAndStampResultAsync(IImageDocument document)
    {
      return this.CompleteCloneAndStampBaseAsync(document);
    }

    public Task<IRenderResult[]> CompleteCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, IMiplImage image, string layerName, string cacheNameImageFile, CancellationToken cancellationToken)
    {
      // An unknown layer gives an already completed task holding null; nothing else changes,
      // including the hidden pixel flags.
      ILayer layer = this.GetLayer(document, cloneAndStampLayerID);
      if (layer == null)
        return Task.FromResult<IRenderResult[]>((IRenderResult[]) null);
      this.BeginUpdate(document);
      // The temporary layer goes before the final image layer is added, all inside one bracket.
      if (this._cloneAndStampLayerID.HasValue)
        this.RemoveLayerBase(document, this._cloneAndStampLayerID.Value);
      ILayer currentLayer = this.AddImageLayerWithInitialFilterBase(document, new AddImageLayerParameters(image, layerName, cacheNameImageFile, layer.ID, false, true), cancellationToken);
      this._cloneAndStampLayerID = new uint?();
      if (this._lastDoShowColdPixels)
        this.SetShowColdPixels(document, true);
      if (this._lastDoShowHotPixels)
        this.SetShowHotPixels(document, true);
      // The after-ID is read from document.CurrentLayer before SetCurrentLayer switches to the new
      // layer.
      this._uiController.RaiseLayerAdded(currentLayer, document.CurrentLayer.ID);
      this.SetCurrentLayer(document, currentLayer.ID);
      // The returned task finishes once the batched changes have been rendered.
      return this.EndUpdateWaitRenderAsync(document, cancellationToken);
    }

    public Task<IRenderResult[]> CancelCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, CancellationToken cancellationToken)
    {
      if (this.GetLayer(document, cloneAndStampLayerID) == null)
        return Task.FromResult<IRenderResult[]>((IRenderResult[]) null);
      this.BeginUpdate(document);
      // Leaves clone-and-stamp mode on the processing manager before the pixel flags are restored
      // and the temporary layer is removed.
      document.ProcessingManager.ExitCloneAndStampMode();
      if (this._lastDoShowColdPixels)
        this.SetShowColdPixels(document, true);
      if (this._lastDoShowHotPixels)
        this.SetShowHotPixels(document, true);
      if (this._cloneAndStampLayerID.HasValue)
      {
        this.RemoveLayerBase(document, this._cloneAndStampLayerID.Value);
        this._cloneAndStampLayerID = new uint?();
      }
      return this.EndUpdateWaitRenderAsync(document, cancellationToken);
    }

    public void SetTransformMatrixFromDocument(IImageDocument document, SetTransformMatrixParameters parameters)
    {
      this.SetTransformMatrixBase(document, parameters);
    }

    public void ChangeCanvasSize(IImageDocument document, Size oldCanvasSize)
    {
      // The operation gets its own copy of the layer list. With no processing manager, nothing is
      // queued. No update bracket is used here.
      ChangeCanvasSizeOperation cropOperation = new ChangeCanvasSizeOperation(oldCanvasSize, document.Layers.ToList<ILayer>());
      document.ProcessingManager?.EnqueueOperationAllMain(cropOperation);
    }

    /// <summary>
    /// Unlike SetTransformMatrixFromDocument, this brackets the change and returns a task that
    /// waits for the render.
    /// </summary>
    public Task<IRenderResult[]> SetTransformMatrixWaitRenderAsync(IImageDocument document, SetTransformMatrixParameters parameters, CancellationToken cancellationToken)
    {
      this.BeginUpdate(document);
      this.SetTransformMatrixBase(document, parameters);
      return this.EndUpdateWaitRenderAsync(document, cancellationToken);
    }

    public Task<Matrix?> GetTransformMatrix(IImageDocument document, uint layerID, bool matrixForDoc = false)
    {
      return this.GetTransformMatrixBase(document, layerID, matrixForDoc);
    }

    public Task<MiplMaskEmptyParameters> GetMaskEmptyParametersAsync(IImageDocument document, uint layerId)
    {
      return this.GetMaskEmptyParametersBaseAsync(document, layerId);
    }

    public void LayoutMaskUpdate(IImageDocument document, uint idLayout)
    {
      // Unknown IDs are ignored. The three public variants differ only in flags: a full update
      // (new mask state), preview only, or cache.
      ILayout layout = this.GetLayout(document, idLayout);
      if (layout == null)
        return;
      this.LayoutMaskUpdate(document, layout, false, false);
    }

    public void LayoutMaskUpdateOnlyPreview(IImageDocument document, uint idLayout)
    {
      ILayout layout = this.GetLayout(document, idLayout);
      if (layout == null)
        return;
      this.LayoutMaskUpdate(document, layout, true, false);
    }

    public void LayoutMaskCacheUpdate(IImageDocument document, uint idLayout)
    {
      ILayout layout = this.GetLayout(document, idLayout);
      // A cache update is skipped when the layout's mask is already cached.
      if (layout == null || layout.IsMaskCached)
        return;
      this.LayoutMaskUpdate(document, layout, false, true);
    }

    /// <summary>
    /// Layers go to LayerMaskUpdate and filters to FilterMaskUpdate; any other layout is ignored.
    /// </summary>
    private void LayoutMaskUpdate(IImageDocument document, ILayout layout, bool isUpdateOnlyPreview, bool isCacheMask)
    {
      ILayer layer = layout as ILayer;
      if (layer != null)
      {
        this.LayerMaskUpdate(document, layer, isUpdateOnlyPreview, isCacheMask);
      }
      else
      {
        IFilterDTO filter = layout as IFilterDTO;
        if (filter == null)
          return;
        this.FilterMaskUpdate(document, filter, isUpdateOnlyPreview, isCacheMask);
      }
    }

    public void PreviewSetOpacity(IImageDocument document, uint layerID, double newOpacity)
    {
      // The preview raises the opacity event but does not mark the preset changed, unlike
      // SetLayerOpacity, which raises the same event.
      this.PreviewSetOpacityBase(document, layerID, newOpacity);
      this._uiController.RaiseLayerOpacityChanged(this.GetLayer(document, layerID), newOpacity);
    }

    public void PreviewSetFiltersAmount(IImageDocument document, uint layerID, double newAmount)
    {
      ILayer resultLayer = this.PreviewSetFiltersAmountBase(document, layerID, newAmount);
      if (resultLayer == null)
        return;
      this._uiController.RaiseFiltersAmountChanged(resultLayer, newAmount);
    }

    public void PreviewSetOpacityFilter(IImageDocument document, uint layerID, uint filterID, double newOpacity)
    {
      this.PreviewSetOpacityFilterBase(document, layerID, filterID, newOpacity);
      // Passes null as the effect because filter opacity is not a single effect value; still marks
      // the preset changed.
      this._uiController.RaiseEffectUpdated(layerID, filterID, (IEffectDTO) null);
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    /// <summary>
    /// Returns one entry per input pair, in input order, each with whether that value was applied.
    /// An empty list still opens and closes the bracket and returns an empty list.
    /// </summary>
    public List<(IEffectDTO effect, bool isValueChanged)> SetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs)
    {
      List<(IEffectDTO, bool)> results = new List<(IEffectDTO, bool)>();
      this.BeginUpdate(document);
      foreach ((IEffectDTO effectDto, double value) in (IEnumerable<(IEffectDTO, double)>) effectValuePairs)
      {
        bool isValueChanged = this.SetEffectParameter(document, effectDto, value);
        results.Add((effectDto, isValueChanged));
      }
      this.EndUpdate(document);
      return results;
    }

    public bool SetEffectParameter(IImageDocument document, IEffectDTO effect, IEffectDTO historyEffect)
    {
      // The effect must be an EffectDTO; any other IEffectDTO implementation fails the cast with
      // InvalidCastException.
      uint layerID = ((EffectDTO) effect).LayerID;
      uint filterID = ((EffectDTO) effect).FilterID;
      // Exact, case-sensitive ordinal comparison of the effect name; the result is passed on to
      // the base call.
      bool isWBEffect = effect.EffectName == "MIPLLensCorrectionEffect";
      IEffectDTO parameterBase = this.SetEffectParameterBase(document, effect, historyEffect, isWBEffect);
      // A null base result returns false with no event and no preset flag.
      if (parameterBase == null)
        return false;
      this._uiController.RaiseEffectUpdated(layerID, filterID, parameterBase);
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
      return true;
    }

    public bool SetEffectParameter(IImageDocument document, IEffectDTO effect, double value)
    {
      uint layerID = ((EffectDTO) effect).LayerID;
      uint filterID = ((EffectDTO) effect).FilterID;
      bool isWBEffect = effect.EffectName == "MIPLLensCorrectionEffect";
      IEffectDTO parameterBase = this.SetEffectParameterBase(document, effect, value, isWBEffect);
      if (parameterBase == null)
        return false;
      this._uiController.RaiseEffectUpdated(layerID, filterID, parameterBase);
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
      return true;
    }

    /// <summary>
    /// Like SetEffectsParameters but without results. Each call below uses the default overlay
    /// type, so the overlay becomes NotUsing if it was anything else.
    /// </summary>
    public void PreviewSetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs)
    {
      this.BeginUpdate(document);
      foreach ((IEffectDTO effectDto, double value) in (IEnumerable<(IEffectDTO, double)>) effectValuePairs)
        this.PreviewSetEffectParameter(document, effectDto, value);
      this.EndUpdate(document);
    }

    public void PreviewSetEffectParameter(IImageDocument document, IEffectDTO effect, double value, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.NotUsing)
    {
      // Runs before the effect change, so calling this without pixelsType switches the overlay to
      // NotUsing.
      this.SetOverlayPixelsType(document, pixelsType);
      uint layerID = ((EffectDTO) effect).LayerID;
      uint filterID = ((EffectDTO) effect).FilterID;
      IEffectDTO parameterBase = this.PreviewSetEffectParameterBase(document, effect, value);
      if (parameterBase == null)
        return;
      this._uiController.RaiseEffectUpdated(layerID, filterID, parameterBase);
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    public void SetParameterOptionalDataInfo(IImageDocument document, IEffectDTO effect, string optionalDataInfo)
    {
      // Only calls the base: no event and no preset flag.
      this.SetParameterOptionalDataInfoBase(document, effect, optionalDataInfo);
    }

    public void SetParameterOptionalData(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken)
    {
      uint layerID = ((EffectDTO) effect).LayerID;
      uint filterID = ((EffectDTO) effect).FilterID;
      IEffectDTO parameterOptionalDataBase = this.SetParameterOptionalDataBase(document, effect, optionalData, cancellationToken);
      if (parameterOptionalDataBase == null)
        return;
      this._uiController.RaiseEffectUpdated(layerID, filterID, parameterOptionalDataBase);
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    public void PreviewSetOptionalData(IImageDocument document, IEffectDTO effect, object newOptionalData)
    {
      uint layerID = ((EffectDTO) effect).LayerID;
      uint filterID = ((EffectDTO) effect).FilterID;
      IEffectDTO effectDto = this.PreviewSetOptionalDataBase(document, effect, newOptionalData);
      if (effectDto == null)
        return;
      this._uiController.RaiseEffectUpdated(layerID, filterID, effectDto);
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    public virtual void ResetAllFilters(IImageDocument document, uint layerID, CancellationToken cancellationToken)
    {
      // The lens-correction reset runs in the same bracket as the filter reset, so both are
      // applied together.
      ILayer layer = this.GetLayer(document, layerID);
      this.BeginUpdate(document);
      this.ResetAllFiltersBase(document, layerID, cancellationToken);
      this.ResetLensCorrection(document, layerID, cancellationToken);
      this.EndUpdate(document);
      this.SetIsPresetChangedAfterChangedFilters(layer);
      // Brush filters among the dodge-burn and sun-rays lists are told to reinitialise;
      // UpdateBrushState ignores every other filter type.
      this.GetFiltersListDodgeBurnBase(layer).ForEach(new Action<IFilterDTO>(this.UpdateBrushState));
      this.GetFiltersListSunLightRaysBase(layer).ForEach(new Action<IFilterDTO>(this.UpdateBrushState));
      this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, (IFilterDTO) null);
    }

    public void ResetFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken)
    {
      ILayer layer = this.GetLayer(document, layerID);
      if (layer == null)
        return;
      IFilterDTO filter = this.GetFilter(document, layerID, filterID);
      if (filter == null)
        return;
      // The bracket opens only after both the layer and the filter are found.
      this.BeginUpdate(document);
      this.ResetFilterBase(document, layerID, filterID, cancellationToken);
      this.EndUpdate(document);
      this.SetIsPresetChangedAfterChangedFilters(layer);
      this.UpdateBrushState(filter);
      this._uiController.RaiseFilterUpdated(layerID, filter);
    }

    public void MoveFilter(IImageDocument document, uint filterID, uint moveOverFilterID)
    {
      this.MoveFilter(document, document.CurrentLayer.ID, filterID, moveOverFilterID);
    }

    public void MoveFilter(IImageDocument document, uint layerID, uint filterID, uint moveOverFilterID)
    {
      ILayer layer = this.GetLayer(document, layerID);
      if (layer == null)
        return;
      IFilterDTO filter = this.GetFilter(document, layerID, filterID);
      if (filter == null)
        return;
      // No update bracket; the moved event comes before the group event, and both the preset and
      // workspace flags are set.
      this.MoveFilterBase(document, layerID, filterID, moveOverFilterID);
      this._uiController.RaiseFilterMoved(layerID, filterID, moveOverFilterID);
      this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, filter);
      this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(document, layerID));
      this.SetIsWorkspaceChangedAfterChangedFilters(this.GetLayer(document, layerID));
    }

    /// <summary>
    /// Only closes a bracket; LoadImageWaitRenderAsync opens one with BeginUpdate before calling
    /// this.
    /// </summary>
    public Task<IRenderResult[]> ForceRenderCurrentStateWaitRenderAsync(IImageDocument document, CancellationToken cancellationToken)
    {
      return this.EndUpdateWaitRenderAsync(document, cancellationToken);
    }

    public void ForceRenderCurrentState(IImageDocument document, CancellationToken cancellationToken)
    {
      this.BeginUpdate(document);
      // An empty operation goes into its own bracket, which is closed with the render-original
      // variant; the token is not used.
      this.AddEmptyOperationBase(document);
      this.EndUpdateRenderOriginal(document);
    }

    public List<ILayer> CloneLayers(IImageDocument document)
    {
      return this.CloneLayersBase(document);
    }

    public void SetMask(IImageDocument document, ILayout layout, List<byte> mask, bool isUpdateMaskPreview)
    {
      // The preview refresh looks the layout up again by ID and skips the mask-state change.
      this.SetMaskBase(document, layout, mask);
      if (!isUpdateMaskPreview)
        return;
      this.LayoutMaskUpdateOnlyPreview(document, layout.ID);
    }

    public void SetMask(IImageDocument document, ILayout layout, List<byte> mask)
    {
      this.SetMaskBase(document, layout, mask);
    }

    public void UpdateLayersPreviewAfterFlipRotate(IImageDocument document, FlipRotateInfo info)
    {
      // Only concrete Layer instances are transformed; each one raises a preview-changed event.
      foreach (Layer layer in document.Layers.OfType<Layer>())
      {
        layer.FlipRotateImagePreview(info);
        this._uiController.RaiseLayerPreviewImageChanged(layer.ID);
      }
    }

    public void UpdateMasksPreviewAfterFlipRotate(IImageDocument document, FlipRotateInfo info)
    {
      // Masks are transformed using only the flip/rotate difference from the given info.
      FlipRotateInfo maskInfo = new FlipRotateInfo(info.FlipRotateDiff);
      foreach (ILayer documentLayer in document.Layers)
      {
        Layer layer = documentLayer as Layer;
        if (layer != null)
        {
          // Layers or filters without a mask are skipped. Filter masks are handled only for
          // FilterDTO instances.
          if (layer.ImageMask != null)
          {
            layer.ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(layer.ImageMask, maskInfo);
            this._uiController.RaiseLayerMaskChanged(layer.ID, layer.ImageMask);
          }
          foreach (IFilterDTO filterDto in (IEnumerable<IFilterDTO>) layer.FiltersGroup.Filters)
          {
            FilterDTO filter = filterDto as FilterDTO;
            if (filter?.ImageMask != null)
            {
              filter.ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(filter.ImageMask, maskInfo);
              this._uiController.RaiseFilterMaskChanged(filter.ID, filter.ImageMask);
            }
          }
        }
      }
    }

    public TemperatureTintData GetTemperatureTint(IImageDocument document, Point pixelPosition)
    {
      return this.GetTemperatureTintBase(document, pixelPosition);
    }

    public TemperatureTintData GetTemperatureTint(IImageDocument document, PixelRGBFloat pixel)
    {
      return this.GetTemperatureTintBase(document, pixel);
    }

    protected IFiltersGroupDTO CreateFilterGroup(IImageDocument document, ILayer layer)
    {
      if (layer == null)
        return (IFiltersGroupDTO) null;
      // With an empty workspace list, the active workspace passed on is null.
      WorkspaceInfo activeWorkspace = this._workspaceList.Workspaces.FirstOrDefault<WorkspaceInfo>();
      return this.CreateFilterGroupBase(document, layer, activeWorkspace);
    }

    internal void SetIsPresetChangedAfterChangedFilters(ILayer layer)
    {
      // The event fires only when the flag changes from false to true. Repeated edits raise it
      // once, until something outside this method clears the flag.
      if (layer.IsPresetChanged)
        return;
      this.SetIsPresetChanged(layer);
      this._uiController.RaiseFiltersInLayerChanged(layer);
    }

    /// <summary>
    /// Same one-time rule as above, for the workspace flag.
    /// </summary>
    internal void SetIsWorkspaceChangedAfterChangedFilters(ILayer layer)
    {
      if (layer.IsWorkspaceChanged)
        return;
      this.SetIsWorkspaceChanged(layer);
      this._uiController.RaiseFiltersInLayerChanged(layer);
    }

    internal void UpdateBrushState(IFilterDTO filter)
    {
      // Only Brush and BrushTurbo filters get a reinit event.
      if (filter.FilterType != FilterType.Brush && filter.FilterType != FilterType.BrushTurbo)
        return;
      this._uiController.RaiseReinitBrush(filter.ID);
    }

    public void SetShowColdPixels(IImageDocument document, bool show)
    {
      // Skipping unchanged values keeps Restore and Disable from sending repeated base calls.
      if (this._doShowColdPixels == show)
        return;
      this._doShowColdPixels = show;
      this.SetShowColdPixelsBase(document, show);
    }

    public void SetShowHotPixels(IImageDocument document, bool show)
    {
      if (this._doShowHotPixels == show)
        return;
      this._doShowHotPixels = show;
      this.SetShowHotPixelsBase(document, show);
    }

    public void StartDocumentLoad()
    {
      this._uiController.StartDocumentLoad();
    }

    public void StopDocumentLoad()
    {
      this._uiController.StopDocumentLoad();
    }

    public Task<IMiplImage> GetMergeLayersResultAsync(IImageDocument document)
    {
      // Merge and stamp both return the same merged image from the base.
      return this.GetMergedImageBaseAsync(document);
    }

    public Task<IMiplImage> GetStampLayersResultAsync(IImageDocument document)
    {
      return this.GetMergedImageBaseAsync(document);
    }

    public virtual void SetImageMappingMode(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation = false)
    {
      this.SetImageMappingModeBase(document, layerId, imageMappingMode, ignoreRotation);
      // The UI is told the requested mode after the base applies it.
      this._uiController.ImageMappingModeChanged(imageMappingMode);
    }

    public void ApplyFillImageModeToLayer(IImageDocument document, uint layerId)
    {
      // Uses FillImage and ignores rotation.
      this.SetImageMappingMode(document, layerId, ImageMappingModes.FillImage, true);
    }

    public void SetCurrentModeLayout(IImageDocument document)
    {
      // A null document or a document with no current layer returns without change.
      ILayer currentLayer = document?.CurrentLayer;
      if (currentLayer == null)
        return;
      // In the five listed modules, the current layer becomes the current layout; any other module
      // leaves things as they are.
      switch (NavigationManager.Instance.GetCurrentModule())
      {
        case NavigationToViewEnum.Bordering:
        case NavigationToViewEnum.Adjustments_WB:
        case NavigationToViewEnum.BrightnessConstrast:
        case NavigationToViewEnum.Describe:
        case NavigationToViewEnum.Straighten:
          this.SetCurrentLayout(document, currentLayer.ID);
          break;
      }
    }

    public Task CopyProcessorFromZoomAsync(IImageDocument document)
    {
      return this.CopyProcessorFromZoomBaseAsync(document);
    }

    /// <summary>
    /// Saves the snapshot, then hides whatever it shows, which gives the order DisableColdHotPixels
    /// needs.
    /// </summary>
    public void BackupDisableColdHotPixels(IImageDocument document)
    {
      this.SaveColdHotPixels();
      this.DisableColdHotPixels(document);
    }

    public void SetOverlayPixelsType(IImageDocument document, OverlayPixelsTypeEnum pixelsType)
    {
      if (pixelsType == this._currentOverlayPixelsType)
        return;
      // The field is set only after the base call, so a failing base call leaves the old type in
      // place and the next call retries.
      this.SetOverlayPixelsTypeBase(document, pixelsType);
      this._currentOverlayPixelsType = pixelsType;
    }

    public void ClearMiplCache(IImageDocument document)
    {
      this.ClearMiplCacheBase(document);
    }

    private void LayerMaskUpdate(IImageDocument document, ILayer layer, bool isUpdateOnlyPreview = false, bool isCacheMask = false)
    {
      if (layer == null)
        return;
      // Only a full update gives the layer a new mask state. Preview and cache updates reuse the
      // current one, which is read on the next line either way.
      if (!isUpdateOnlyPreview && !isCacheMask)
        this.ChangeLayerMaskStateBase(layer);
      Guid maskState = layer.MaskState;
      MaskUpdateParameters parameters = new MaskUpdateParameters(document.ProcessingManager, (ILayout) layer, maskState, isUpdateOnlyPreview, isCacheMask);
      // LayerMaskChanged is passed to the base as the callback for the rebuilt mask.
      this.LayoutMaskUpdateBase(document, parameters, new Action<IImageDocument, MaskUpdateParameters, BitmapSource, List<byte>>(this.LayerMaskChanged));
    }

    private void LayerMaskChanged(IImageDocument document, MaskUpdateParameters parameters, BitmapSource maskImage, List<byte> compressedMask)
    {
      BitmapSource changedMask = this.LayerMaskChangedBase(document, parameters, maskImage, compressedMask);
      // No event when the base produces no mask or the parameters have no layout.
      if (changedMask == null || parameters?.Layout == null)
        return;
      this._uiController.RaiseLayerMaskChanged(parameters.Layout.ID, changedMask);
      // The bind manager hears about the document only for cache updates; if it is null, nothing
      // happens.
      if (!parameters.IsCacheMask)
        return;
      IBindManager bindManager = this._bindManager;
      if (bindManager == null)
        return;
      bindManager.DocumentUpdated(document?.Guid);
    }

    private void FilterMaskUpdate(IImageDocument document, IFilterDTO filter, bool isUpdateOnlyPreview = false, bool isCacheMask = false)
    {
      if (filter == null)
        return;
      // Same rule as for layers: only a full update changes the mask state, here through the
      // filter's parent layer.
      if (!isUpdateOnlyPreview && !isCacheMask)
        this.ChangeFilterMaskStateBase(document, filter, filter.ParentLayerID);
      Guid maskState = filter.MaskState;
      MaskUpdateParameters parameters = new MaskUpdateParameters(document.ProcessingManager, (ILayout) filter, maskState, isUpdateOnlyPreview, isCacheMask);
      this.LayoutMaskUpdateBase(document, parameters, new Action<IImageDocument, MaskUpdateParameters, BitmapSource, List<byte>>(this.FilterMaskChanged));
    }

    private void FilterMaskChanged(IImageDocument document, MaskUpdateParameters parameters, BitmapSource maskImage, List<byte> compressedMask)
    {
      BitmapSource changedMask = this.FilterMaskChangedBase(document, parameters, maskImage, compressedMask);
      // Same checks as LayerMaskChanged, but raises the filter mask event.
      if (changedMask == null || parameters?.Layout == null)
        return;
      this._uiController.RaiseFilterMaskChanged(parameters.Layout.ID, changedMask);
      if (!parameters.IsCacheMask)
        return;
      IBindManager bindManager = this._bindManager;
      if (bindManager == null)
        return;
      bindManager.DocumentUpdated(document?.Guid);
    }

    /// <summary>
    /// Does nothing at this level; derived types can override it to react when the image's load
    /// state changes.
    /// </summary>
    public virtual void UpdateImageOnLoadStateChanged(IImageDocument document)
    {
    }
  }
}
