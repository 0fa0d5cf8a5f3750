/*
 * Declares the document-level layer engine. Most methods take the IImageDocument to act on as
 * their first argument, and layers, layouts and filters are addressed by uint ids. It covers
 * adding, copying and removing layers, filter changes, effect parameters, masks, blend modes,
 * transforms, flip and rotate, clone-and-stamp, and merging or stamping. The Preview methods are
 * all void and take no cancellation token. It extends ICommonLayersManager and IDisposable.
 */
using Common.Core.DataModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models;
using Common.Infrastructure.Models.FlipRotate;
using Common.Core.Operations;
using Common.Core.Interfaces.Filters;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Common.Core.DataModels.Parameters;


namespace Common.Core.Interfaces
{
    public interface ILayersManager : ICommonLayersManager, IDisposable
    {
        /// <summary>
        /// A void counterpart of ForceRenderCurrentStateWaitRenderAsync that takes the same
        /// arguments but gives nothing to await.
        /// </summary>
        void ForceRenderCurrentState(IImageDocument document, CancellationToken cancellationToken);

        Task CopyProcessorFromZoomAsync(IImageDocument document);

        IFilterDTO AddFilter(IImageDocument document, FilterType filterType);

        bool CheckFilterExist(IImageDocument document, FilterType filterType);

        ILayer GetLayer(IImageDocument document, uint id);

        /// <summary>
        /// GetLastImageLayerBeforeLayer adds a uint layerId to this method's arguments;
        /// GetLastImageLayerBeforeCurrent takes only the document.
        /// </summary>
        ILayer GetLastImageLayer(IImageDocument document);

        ILayer GetLastImageLayerBeforeLayer(IImageDocument document, uint layerId);

        ILayer GetLastImageLayerBeforeCurrent(IImageDocument document);

        /// <summary>
        /// Void and without a token, unlike LayerOperationsWaitRenderAsync, which takes a
        /// ProcessingOperation sequence as well as a token and returns Task&lt;IRenderResult[]&gt;.
        /// </summary>
        void BatchLayerOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations);

        void ChangeLayerEnabled(IImageDocument document, uint layerID);

        /// <summary>
        /// Both add methods return an ILayer, whereas ILayersService.AddAdjustmentLayerAfterCurrent
        /// returns void.
        /// </summary>
        ILayer AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken);

        ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, string fileName, CancellationToken cancellationToken);

        /// <summary>
        /// The copy methods return void; the image variant also takes an IMiplImage beside the
        /// layer to copy.
        /// </summary>
        void AddCopyAdjustmentLayerAfter(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken);

        void AddCopyImageLayerAfter(IImageDocument document, ILayer layerToCopy, IMiplImage image, CancellationToken cancellationToken);

        void SetCurrentLayout(IImageDocument document, uint layoutID);

        void SetCurrentModeLayout(IImageDocument document);

        List<ILayer> CloneLayers(IImageDocument document);

        void SetLayerOriginalTextureModyfied(IImageDocument document, uint layerID);

        void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID);

        /// <summary>
        /// Takes an IFilterDTO and returns one without a document. GetFiltersDodgeBurn below takes
        /// only the parent ILayer and returns a list.
        /// </summary>
        IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);

        List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer);

        IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// GetLensCorrectionFilter and GetOrCreateLensCorrectionFilter share one signature;
        /// IsCanContainLensCorrectionFilter is a separate bool query for the same layer id.
        /// </summary>
        IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        IFiltersGroupDTO CloneFiltersGroupForNewPreset(IImageDocument document, uint layerID);

        bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID);

        /// <summary>
        /// The sky, skin and portrait queries are all async and return Task&lt;bool&gt; for one
        /// layer id.
        /// </summary>
        Task<bool> GetLayerHasSkyAsync(IImageDocument document, uint layerID);

        Task<bool> GetLayerHasSkinAsync(IImageDocument document, uint layerID);

        Task<bool> GetLayerHasPortraitAsync(IImageDocument document, uint layerID);

        /// <summary>
        /// Three mask methods take a layout id: LayoutMaskUpdate, LayoutMaskUpdateOnlyPreview and
        /// LayoutMaskCacheUpdate.
        /// </summary>
        void LayoutMaskUpdate(IImageDocument document, uint idLayout);

        void LayoutMaskUpdateOnlyPreview(IImageDocument document, uint idLayout);

        void LayoutMaskCacheUpdate(IImageDocument document, uint idLayout);

        Task<IRenderResult[]> LayerOperationsWaitRenderAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations, CancellationToken cancellationToken);

        /// <summary>
        /// Takes a MiplImageData middleImage and an isNewDocument flag. Unlike the other
        /// WaitRenderAsync methods here, it returns Task&lt;ILayer&gt; rather than render results.
        /// </summary>
        Task<ILayer> LoadImageWaitRenderAsync(IImageDocument document, string pathToFile, string layerName, MiplImageData middleImage, bool isNewDocument, CancellationToken cancellationToken);

        void MoveFilter(IImageDocument document, uint filterID, uint moveOverFilterID);

        void ResetFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken);

        void ResetAllFilters(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// pixelsType defaults to default(OverlayPixelsTypeEnum), the enum's zero value.
        /// </summary>
        void PreviewSetEffectParameter(IImageDocument document, IEffectDTO effect, double value, OverlayPixelsTypeEnum pixelsType = default);

        void PreviewSetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs);

        void PreviewSetFiltersAmount(IImageDocument document, uint layerID, double newAmount);

        void PreviewSetOpacity(IImageDocument document, uint layerID, double newOpacity);

        void PreviewSetOpacityFilter(IImageDocument document, uint layerID, uint filterID, double newOpacity);

        void RemoveFilter(IImageDocument document, uint filterID, CancellationToken cancellationToken);

        void RemoveAllFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a uint and takes an onlyVisible flag, the same flag that
        /// ILayersService.MergeLayersAsync takes.
        /// </summary>
        uint RemoveLayers(IImageDocument document, bool onlyVisible);

        void SelectFilter(IImageDocument document, uint filterID);

        void SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID);

        void SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID);

        /// <summary>
        /// Takes the same (effect, value) pair list as PreviewSetEffectsParameters but returns
        /// (effect, isValueChanged) tuples.
        /// </summary>
        List<(IEffectDTO effect, bool isValueChanged)> SetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs);

        void SetFilterWrapped(IImageDocument document, uint layerID, uint filterID, bool isFilterWrapped);

        /// <summary>
        /// PreviewLayerBlendMode and PreviewFilterBlendMode take a blend mode for a layer or a
        /// filter; ReturnBlendModeAfterPreview takes a layer id and a blend mode.
        /// </summary>
        void PreviewLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode);

        void ReturnBlendModeAfterPreview(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        /// <summary>
        /// The mask is a List&lt;byte&gt;, the same type as ILayout.Mask, and isUpdateMaskPreview
        /// defaults to true.
        /// </summary>
        void SetMask(IImageDocument document, ILayout layout, List<byte> mask, bool isUpdateMaskPreview = true);

        void PreviewSetOptionalData(IImageDocument document, IEffectDTO effect, object newOptionalData);

        /// <summary>
        /// The only method here that takes an IDispatcher.
        /// </summary>
        void SetWorkspace(IImageDocument document, IDispatcher dispatcher, uint layerID, string workspaceId, CancellationToken cancellationToken);

        void SetShowColdPixels(IImageDocument document, bool show);

        void SetShowHotPixels(IImageDocument document, bool show);

        void SetOverlayPixelsType(IImageDocument document, OverlayPixelsTypeEnum pixelsType);

        /// <summary>
        /// StartDocumentLoad and StopDocumentLoad take no arguments, not even a document.
        /// </summary>
        void StartDocumentLoad();

        void StopDocumentLoad();

        Task<ILayout> SetLuminosityMaskAsync(IImageDocument document, uint layoutID);
        Task<IMiplImage> GetCloneAndStampResultAsync(IImageDocument document);

        /// <summary>
        /// PrepareCloneAndStampAsync returns a uint, and CompleteCloneAndStampAsync and
        /// CancelCloneAndStampAsync each take a uint cloneAndStampLayerID. Complete also takes the
        /// result image, a layer name and a cache file name, and both return render results.
        /// </summary>
        Task<IRenderResult[]> CompleteCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, IMiplImage image, string layerName, string cacheNameImageFile, CancellationToken cancellationToken);
        Task<uint> PrepareCloneAndStampAsync(IImageDocument document, uint operateOnLayerID, CancellationToken cancellationToken);
        Task<IRenderResult[]> CancelCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, CancellationToken cancellationToken);

        Task<MiplMaskEmptyParameters> GetMaskEmptyParametersAsync(IImageDocument document, uint layerId);

        Task<IMiplImage> GetMergeLayersResultAsync(IImageDocument document);

        Task<IMiplImage> GetStampLayersResultAsync(IImageDocument document);

        /// <summary>
        /// ignoreRotation defaults to false.
        /// </summary>
        void SetImageMappingMode(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation = false);

        /// <summary>
        /// isUpdatePreviewsAndMasks defaults to true. UpdateLayersPreviewAfterFlipRotate and
        /// UpdateMasksPreviewAfterFlipRotate are also declared separately with the same
        /// FlipRotateInfo.
        /// </summary>
        void SetImageOrientation(IImageDocument document, FlipRotateInfo flipRotateInfo, bool isUpdatePreviewsAndMasks = true);

        Task<TransformPreparedImages> PrepareTransformAsync(IImageDocument document, uint layerId);

        Task<IRenderResult[]> SetTransformMatrixWaitRenderAsync(IImageDocument document, SetTransformMatrixParameters parameters, CancellationToken cancellationToken);

        /// <summary>
        /// Returns Task&lt;Matrix?&gt;, so the awaited matrix can be null; matrixForDoc is a bool
        /// flag passed with the layer id.
        /// </summary>
        Task<Matrix?> GetTransformMatrix(IImageDocument document, uint layerID, bool matrixForDoc);

        void ApplyFillImageModeToLayer(IImageDocument document, uint layerId);

        void UpdateLayersPreviewAfterFlipRotate(IImageDocument document, FlipRotateInfo info);

        void UpdateMasksPreviewAfterFlipRotate(IImageDocument document, FlipRotateInfo info);

        /// <summary>
        /// The two GetTemperatureTint overloads take either a pixel position or a PixelRGBFloat
        /// value.
        /// </summary>
        TemperatureTintData GetTemperatureTint(IImageDocument document, System.Drawing.Point pixelPosition);

        TemperatureTintData GetTemperatureTint(IImageDocument document, PixelRGBFloat pixel);

        IEffectDTO GetDcpEffect(IFiltersGroupDTO filtersGroup, bool isRaw);

        /// <summary>
        /// BeginUpdate and EndUpdate are declared as a pair that each take only the document.
        /// </summary>
        void BeginUpdate(IImageDocument document);

        void EndUpdate(IImageDocument document);

        /// <summary>
        /// BackupDisableColdHotPixels and RestoreColdHotPixels take the document, SaveColdHotPixels
        /// takes nothing, and DisableColdHotPixels takes the document.
        /// </summary>
        void BackupDisableColdHotPixels(IImageDocument document);

        void RestoreColdHotPixels(IImageDocument document);

        void SaveColdHotPixels();

        void DisableColdHotPixels(IImageDocument document);

        void ClearMiplCache(IImageDocument document);

        void UpdateImageOnLoadStateChanged(IImageDocument document);

        Task<IRenderResult[]> ForceRenderCurrentStateWaitRenderAsync(IImageDocument document, CancellationToken cancellationToken);

        Task<List<IMiplParameter>> GetSuggestedParametersAsync(IImageDocument document, IEffectDTO effect);
    }
}
