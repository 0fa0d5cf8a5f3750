/*
 * Declares the layer operations a caller invokes on a document, most of them with a uint layer id
 * and a cancellation token. Many members share names with ILayersManager. Here, three add and copy
 * methods take an optional writeHistory flag that defaults to true, and most async methods return
 * a plain Task. It also covers moving, removing and renaming layers, opacity, filters amount,
 * blend mode, luminosity mask, transforms, merging and stamping.
 */
using Common.Core.DataModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models;
using Common.Core.Operations;
using Common.Core.Interfaces.Filters;
using MiplWrapper;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Common.Core.Interfaces
{
    public interface ILayersService
    {
        /// <summary>
        /// Returns void and has no writeHistory flag, unlike the add and copy methods after it.
        /// </summary>
        void AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken);

        /// <summary>
        /// writeHistory defaults to true, so a caller has to pass false on purpose.
        /// </summary>
        ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, string fileName, CancellationToken cancellationToken, bool writeHistory = true);

        void AddCopyImageLayerAfter(IImageDocument document, ILayer layerToCopy, IMiplImage image, CancellationToken cancellationToken, bool writeHistory = true);

        void AddCopyAdjustmentLayerAfter(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken, bool writeHistory = true);

        void ChangeLayerEnabled(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);

        void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID);

        void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID, CancellationToken cancellationToken);

        void RemoveLayer(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// SetCurrentLayer takes a token, while SetCurrentLayout does not.
        /// </summary>
        void SetCurrentLayer(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        void SetCurrentLayout(IImageDocument document, uint layoutID);

        /// <summary>
        /// The Current variants take no layer id and the others take one; all four setters take a
        /// token.
        /// </summary>
        void SetCurrentLayerOpacity(IImageDocument document, double opacity, CancellationToken cancellationToken);

        void SetCurrentFiltersAmount(IImageDocument document, double opacity, CancellationToken cancellationToken);

        void SetFiltersAmount(IImageDocument document, uint layerID, double amount, CancellationToken cancellationToken);

        void SetLayerOpacity(IImageDocument document, uint layerID, double opacity, CancellationToken cancellationToken);

        /// <summary>
        /// Preview updates are void and take no token, beside the token-taking setters above.
        /// </summary>
        void PreviewUpdateOpacity(IImageDocument document, uint layerID, double opacity);

        void PreviewUpdateFiltersAmount(IImageDocument document, uint layerID, double opacity);

        /// <summary>
        /// SetBlendMode takes a token, while the three blend-mode preview and return methods below
        /// take none.
        /// </summary>
        void SetBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode, CancellationToken cancellationToken);

        void PreviewLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode);

        void ReturnBlendModeAfterPreview(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        ILayer GetCurrentLayer(IImageDocument document);

        ILayout GetCurrentLayout(IImageDocument document);

        IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID);

        void SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID);

        void SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID);

        void SetShowHotPixels(IImageDocument document, bool show);

        void SetShowColdPixels(IImageDocument document, bool show);

        /// <summary>
        /// Returns a plain Task, while ILayersManager.SetLuminosityMaskAsync returns
        /// Task&lt;ILayout&gt;.
        /// </summary>
        Task SetLuminosityMaskAsync(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// Takes a layer id named eraseLayerID and a layer name but no image or cache file name,
        /// and returns a plain Task. PrepareCloneAndStampAsync returns a uint, and
        /// CancelCloneAndStampAsync takes a uint cloneAndStampLayerID.
        /// </summary>
        Task CompleteCloneAndStampAsync(IImageDocument document, uint eraseLayerID, string layerName, CancellationToken cancellationToken);

        Task<uint> PrepareCloneAndStampAsync(IImageDocument document, uint operateOnLayerID, CancellationToken cancellationToken);

        Task CancelCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, CancellationToken cancellationToken);

        /// <summary>
        /// onlyVisible is the same flag that ILayersManager.RemoveLayers takes.
        /// </summary>
        Task MergeLayersAsync(IImageDocument document, bool onlyVisible, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a Task even though its name has no Async suffix.
        /// </summary>
        Task StampLayers(IImageDocument document, CancellationToken cancellationToken);

        void SetImageMappingMode(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, CancellationToken cancellationToken);

        Task<TransformPreparedImages> PrepareTransformAsync(IImageDocument document, uint layerId);

        /// <summary>
        /// Takes the Matrix directly, whereas ILayersManager takes a SetTransformMatrixParameters
        /// object.
        /// </summary>
        Task SetTransformMatrixAsync(IImageDocument document, uint layerId, Matrix matrix, CancellationToken cancellationToken);

        /// <summary>
        /// Takes no document or token.
        /// </summary>
        Task CancelTransformAsync();

        void SetLayerName(IImageDocument document, uint layerId, string name, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a bool for the given document.
        /// </summary>
        bool CanAddNewLayer(IImageDocument document);

        /// <summary>
        /// The four cold and hot pixel methods share names and arguments with those in
        /// ILayersManager; SaveColdHotPixels takes nothing.
        /// </summary>
        void BackupDisableColdHotPixels(IImageDocument document);

        void RestoreColdHotPixels(IImageDocument document);

        void SaveColdHotPixels();

        void DisableColdHotPixels(IImageDocument document);
    }
}
