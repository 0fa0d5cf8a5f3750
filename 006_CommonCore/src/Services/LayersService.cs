/*
 * Records layer edits on an image document as undoable history steps. Each change goes through the
 * layers manager first, and the history service is told about it afterwards. Most mutating methods
 * follow one pattern: call the manager, build a translated label from the document as it stands
 * after the change, add a history step, and for some operations fire an analytics event. Preview
 * methods call the manager alone, so live adjustments leave no history, while the matching Set
 * method records a single step. Merge and stamp first render a composite image, cache it, and then
 * insert it back as a new image layer.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using MiplWrapper;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Common.Core.Services
{
    public class LayersService : ILayersService
    {
        private IHistoryService _historyService;
        private ILayersManager _layersManager;        
        /// <summary>
        /// Cap checked by CanAddNewLayer. Adding is allowed only while the count is below 20, so
        /// that check lets a document reach 20 layers but not more.
        /// </summary>
        private static int MaxLayersCount => 20;

        /// <summary>
        /// Both dependencies pass through OrThrowIfNull with their parameter names before being
        /// stored.
        /// </summary>
        public LayersService(IHistoryService historyService, ILayersManager layersManager)
        {
            _historyService = historyService.OrThrowIfNull(nameof(historyService));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }
        
        /// <summary>
        /// Resolves the target from document.CurrentLayer at call time and defers to
        /// SetFiltersAmount, which records the history step.
        /// </summary>
        public void SetCurrentFiltersAmount(IImageDocument document, double amount, CancellationToken cancellationToken)
        {
            SetFiltersAmount(document, document.CurrentLayer.ID, amount, cancellationToken);
        }

        /// <summary>
        /// Applies the amount with no history step. SetFiltersAmount or SetCurrentFiltersAmount
        /// records the value as an undoable step.
        /// </summary>
        public void PreviewUpdateFiltersAmount(IImageDocument document, uint layerID, double amount)
        {
            _layersManager.PreviewSetFiltersAmount(document, layerID, amount);
        }

        /// <summary>
        /// Resolves the target from document.CurrentLayer and defers to SetLayerOpacity, which
        /// records the history step.
        /// </summary>
        public void SetCurrentLayerOpacity(IImageDocument document, double opacity, CancellationToken cancellationToken)
        {
            SetLayerOpacity(document, document.CurrentLayer.ID, opacity, cancellationToken);
        }

        /// <summary>
        /// Applies opacity with no history step. SetLayerOpacity or SetCurrentLayerOpacity records
        /// it.
        /// </summary>
        public void PreviewUpdateOpacity(IImageDocument document, uint layerID, double opacity)
        {
            _layersManager.PreviewSetOpacity(document, layerID, opacity);
        }

        /// <summary>
        /// Switches the layout through the manager only and adds no history step.
        /// </summary>
        public void SetCurrentLayout(IImageDocument document, uint layoutID)
        {
            _layersManager.SetCurrentLayout(document, layoutID);
        }

        /// <summary>
        /// The mode is set first, and the layer is then looked up by ID to name it in the label.
        /// The blend mode's enum name is translated and stored as the step's value, and the same
        /// name is the analytics payload, whose task is not awaited.
        /// </summary>
        public void SetBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode, CancellationToken cancellationToken)
        {
            _layersManager.SetLayerBlendMode(document, layerID, blendMode);
            
            string label = string.Format(TranslatorExtension.Translate("{0}: Blend"), document.Layers.FirstOrDefault(x => x.ID == layerID).Name);
            _historyService.AddStep(new AddStepParameters(label, TranslatorExtension.Translate(blendMode.ToString())),
                cancellationToken);
            Analytics.SendAsync(AnalyticsEventsEnum.BlendModes, blendMode.ToString());
        }

        public void PreviewLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            _layersManager.PreviewLayerBlendMode(document, layerID, blendMode);
        }

        public void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            _layersManager.PreviewFilterBlendMode(document, layerID, filterID, blendMode);
        }

        /// <summary>
        /// Passes the given mode back to the manager after a preview. Like the other preview calls,
        /// it records nothing.
        /// </summary>
        public void ReturnBlendModeAfterPreview(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            _layersManager.ReturnBlendModeAfterPreview(document, layerID, blendMode);
        }

        /// <summary>
        /// Sets the correct amount for the filters
        /// </summary>
        /// <param name="document">Document for action</param>
        /// <param name="layerID">Id of the layer to set the amount</param>
        /// <param name="amount">New amount</param>
        public void SetFiltersAmount(IImageDocument document, uint layerID, double amount, CancellationToken cancellationToken)
        {
            _layersManager.SetFiltersAmount(document, layerID, amount);

            // The label takes its layer name from document.CurrentLayer. It shows amount * 100
            // truncated toward zero, so 0.456 becomes 45.
            string label =
                string.Format(TranslatorExtension.Translate("{0}: Adjustments Amount + {1}"),
                    document.CurrentLayer.Name, (int)(amount * 100));

            _historyService.AddStep(label, cancellationToken);
        }

        public void SetLayerOpacity(IImageDocument document, uint layerID, double opacity, CancellationToken cancellationToken)
        {
            _layersManager.SetLayerOpacity(document, layerID, opacity);

            
            string label;
            string value;

            label = string.Format(TranslatorExtension.Translate("{0}: Image Opacity"), document.CurrentLayer.Name);
            // Opacity becomes a whole percentage with a leading plus: 0.755 gives (int)75.5 = 75
            // and the value "+75". The label and the value go to AddStepParameters separately.
            value = $"+{(int)(opacity * 100)}";
            
            _historyService.AddStep(
                new AddStepParameters(label, value), cancellationToken);
        }

        /// <summary>
        /// Delegates dodge/burn preparation with no history step.
        /// </summary>
        public void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID)
        {
            _layersManager.PrepareFilterDodgeBurn(document, layerID, filterDodgeBurnID);
        }

        public void RemoveLayer(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            var layer = document.Layers.ToList().Find(x => x.ID == layerID);

            // The name is captured before the manager removes the layer, so the label and the
            // analytics call still use the layer object found here.
            string displayName = layer.Name;
            _layersManager.RemoveLayer(document, layer.ID);

            string label = string.Format(TranslatorExtension.Translate("Layer {0}: Deleted"), displayName);
            _historyService.AddStep(label, cancellationToken);

            Analytics.SendAsync(AnalyticsEventsEnum.DeleteLayer, layer.LayerType.ToString());
        }

        public void AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken)
        {
            // The label reads CurrentLayer after the manager call, so it names whichever layer is
            // current once the new layer has been added.
            _layersManager.AddAdjustmentLayerAfterCurrent(document, cancellationToken);

            string label = string.Format(TranslatorExtension.Translate("{0}: Added Layer"), document.CurrentLayer.Name);
            _historyService.AddStep(label, cancellationToken);

            Analytics.SendAsync(AnalyticsEventsEnum.NewAdjustmentLayer);
        }

        public ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, string fileName, CancellationToken cancellationToken, bool writeHistory = true)
        {
            // The source file is added to the document's cache first. The string returned by the
            // cache, not fileName, is what the new layer is given.
            string fileNameGUID = 
                document.CacheManager.AddImageFileToCache(fileName, false);
            ILayer layer = 
                _layersManager.AddImageLayerAfterCurrent(document, image, layerName, fileNameGUID, cancellationToken);

            // With writeHistory false the layer is still added and analytics is still sent, but no
            // step is recorded, so a caller can record its own step instead.
            if (writeHistory)
            {
                string label = string.Format(TranslatorExtension.Translate("{0}: Added Image Layer"), document.CurrentLayer.Name);
                _historyService.AddStep(label, cancellationToken);
            }
            
            Analytics.SendAsync(AnalyticsEventsEnum.NewImageLayer);

            return layer;
        }

        public void AddCopyImageLayerAfter(IImageDocument document,
            ILayer layerToCopy,
            IMiplImage image,
            CancellationToken cancellationToken,
            bool writeHistory = true)
        {
            // Copies layerToCopy using the supplied image. The label reads CurrentLayer after the
            // copy is added.
            _layersManager.AddCopyImageLayerAfter(document, layerToCopy, image, cancellationToken);

            if (writeHistory)
            {
                string label =
                    string.Format(TranslatorExtension.Translate("{0}: Added Duplicate Layer"), document
                        .CurrentLayer.Name);
                _historyService.AddStep(label, cancellationToken);
            }
        }

        /// <summary>
        /// Adjustment-layer counterpart with no image argument. Its history handling matches
        /// AddCopyImageLayerAfter.
        /// </summary>
        public void AddCopyAdjustmentLayerAfter(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken, bool writeHistory = true)
        {
            _layersManager.AddCopyAdjustmentLayerAfter(document, layerToCopy, cancellationToken);

            if (writeHistory)
            {
                string label =
                    string.Format(TranslatorExtension.Translate("{0}: Added Duplicate Layer"), document
                        .CurrentLayer.Name);
                _historyService.AddStep(label, cancellationToken);
            }
        }

        public void SetCurrentLayer(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            var layer = _layersManager.GetLayer(document, layerID);
            // An unknown ID leaves everything unchanged and records no step. The "Activated" label
            // is built without translation.
            if (layer != null)
            {
                _layersManager.SetCurrentLayer(document, layerID);

                var label = $"{layer.Name}: Activated";
                _historyService.AddStep(label, cancellationToken);
            }
        }

        public void ChangeLayerEnabled(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            var layer = _layersManager.GetLayer(document, layerID);

            _layersManager.ChangeLayerEnabled(document, layerID);
            // The label chooses Enabled or Disabled from layer.LayerEnabled as read after the
            // ChangeLayerEnabled call.
            var label = string.Format(layer.LayerEnabled == LayerEnabledEnum.Enabled ? TranslatorExtension.Translate("{0}: Enabled") : TranslatorExtension.Translate("{0}: Disabled"), layer.Name);
            _historyService.AddStep(label, cancellationToken);
        }

        public void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID, CancellationToken cancellationToken)
        {
            _layersManager.MoveLayer(document, layerID, moveOverLayerID);

            // The position is read after the move from the document's layer order and shown
            // 1-based, so a layer now at index 2 is labelled position 3.
            var list = document.Layers.ToList();
            var layer = list.Find(x => x.ID == layerID);
            var label = string.Format(TranslatorExtension.Translate("{0}: Moved to Position    {1}"), layer.Name, list.IndexOf(layer) + 1);
            _historyService.AddStep(label, cancellationToken);
        }

        public ILayer GetCurrentLayer(IImageDocument document)
        {
            return document.CurrentLayer;
        }

        public ILayout GetCurrentLayout(IImageDocument document)
        {
            return document.CurrentLayout;
        }

        public IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            return _layersManager.GetLensCorrectionFilter(document, layerID, cancellationToken);
        }

        public IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            return _layersManager.GetOrCreateLensCorrectionFilter(document, layerID, cancellationToken);
        }

        public bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID)
        {
            return _layersManager.IsCanContainLensCorrectionFilter(document, layerID);
        }

        public void SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID)
        {
            _layersManager.SetAllFilterDisableForExtraFilter(document, layerID);
        }

        public void SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID)
        {
            _layersManager.SetAllFilterEnableForExtraFilter(document, layerID);
        }

        public IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn)
        {
            return _layersManager.GetFilterDodgeBurn(filterDodgeBurn);
        }

        public void SetShowHotPixels(IImageDocument document, bool show)
        {
            _layersManager.SetShowHotPixels(document, show);
        }

        public void SetShowColdPixels(IImageDocument document, bool show)
        {
            _layersManager.SetShowColdPixels(document, show);
        }

        public async Task SetLuminosityMaskAsync(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            // The mask is built before the history step. The analytics label from GetLabel is
            // taken afterwards, and the token goes only to the history step.
            await _layersManager.SetLuminosityMaskAsync(document, layerID);

            string label = TranslatorExtension.Translate("Luminosity Mask: Created");
            _historyService.AddStep(label, cancellationToken);
            var historyLabel = GetLabel(document);
            Analytics.SendAsync(AnalyticsEventsEnum.LuminosityMaskHistory, historyLabel, document.Guid).DontAwait();
        }

        public Task<uint> PrepareCloneAndStampAsync(IImageDocument document, uint operateOnLayerID, CancellationToken cancellationToken)
        {
            // Returns the manager's task directly and records no history.
            return _layersManager.PrepareCloneAndStampAsync(document, operateOnLayerID, cancellationToken);
        }

        public async Task CompleteCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, string layerName, CancellationToken cancellationToken)
        {
            var resultImage = await _layersManager.GetCloneAndStampResultAsync(document);
            // If the manager yields no result image, the method ends with no layer change, cache
            // entry, history step or analytics.
            if (resultImage != null)
            {
                // The image is cached first because the returned path is passed to the manager
                // along with the image.
                string collageFilePath = document.CacheManager.AddMiplImageToCache(resultImage);
                await _layersManager.CompleteCloneAndStampAsync(document, cloneAndStampLayerID, resultImage, layerName, collageFilePath, cancellationToken);

                string label = TranslatorExtension.Translate("Clone And Stamp: Apply");
                _historyService.AddStep(label, cancellationToken);
                
                Analytics.SendAsync(AnalyticsEventsEnum.CloneAndStampApply, photoId: document?.Guid).DontAwait();
            }
        }

        public Task CancelCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, CancellationToken cancellationToken)
        {
            // Analytics is sent, unawaited, before the cancel task is started. No history step is
            // recorded.
            Analytics.SendAsync(AnalyticsEventsEnum.CloneAndStampCancel);
            return _layersManager.CancelCloneAndStampAsync(document, cloneAndStampLayerID, cancellationToken);
        }

        public async Task MergeLayersAsync(IImageDocument document, bool onlyVisible, CancellationToken cancellationToken)
        {
            // The composite is rendered and cached before any layer is removed, so it reflects the
            // layers as they stood before the merge.
            var resultImage = await _layersManager.GetStampLayersResultAsync(document);
            string collageFilePath = document.CacheManager.AddMiplImageToCache(resultImage);

            // BeginUpdate and EndUpdate bracket removing and re-adding, so the change applies as
            // one update. EndUpdate runs even if an exception occurs in between.
            _layersManager.BeginUpdate(document);
            try
            {
                // RemoveLayers returns the ID used as the anchor for inserting the merged layer.
                // onlyVisible is passed straight through.
                var currentID = _layersManager.RemoveLayers(document, onlyVisible);
                // The name is chosen after removal, so the names of removed layers can be reused.
                string layerName = GetMergedLayerName(document);
                AddImageLayerParameters parameters;
                parameters = new AddImageLayerParameters(resultImage,
                    layerName,
                    collageFilePath,
                    currentID,
                    ImageMappingModes.ZoomFill,
                    true,
                    false);

                _layersManager.AddImageLayerAfterLayer(document, parameters, cancellationToken);
            }
            finally
            {
                _layersManager.EndUpdate(document);
            }

            // This runs after the try/finally, so an exception while removing or adding skips the
            // history step.
            var label = string.Format(TranslatorExtension.Translate("{0}: Added Merged Layer "), document.CurrentLayer.Name);
            _historyService.AddStep(label, cancellationToken);
        }

        public async Task StampLayers(IImageDocument document, CancellationToken cancellationToken)
        {
            // Unlike MergeLayersAsync, no layers are removed and there is no update bracket. The
            // composite is inserted after the current layer under a fixed translated name.
            var resultImage = await _layersManager.GetStampLayersResultAsync(document);
            string collageFilePath = document.CacheManager.AddMiplImageToCache(resultImage);

            AddImageLayerParameters parameters;
            parameters = new AddImageLayerParameters(resultImage,
                TranslatorExtension.Translate("Stamped Layer"),
                collageFilePath,
                document.CurrentLayer.ID,
                ImageMappingModes.ZoomFill,
                true,
                true);

            _layersManager.AddImageLayerAfterLayer(document, parameters, cancellationToken);

            var label = string.Format(TranslatorExtension.Translate("{0}: Added Stamped Layer"), document.CurrentLayer.Name);
            _historyService.AddStep(label, cancellationToken);

            Analytics.SendAsync(AnalyticsEventsEnum.StampLayer).DontAwait();
        }

        public void SetImageMappingMode(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, CancellationToken cancellationToken)
        {
            // The manager is called with false as its last argument. The label shows the mode's
            // enum name without translating it.
            _layersManager.SetImageMappingMode(document, layerId, imageMappingMode, false);

            var label = string.Format(TranslatorExtension.Translate("{0}: Texture Scale Mode Changed to {1}"),
                document.CurrentLayer.Name, imageMappingMode);
            _historyService.AddStep(label, cancellationToken);
        }

        public Task<TransformPreparedImages> PrepareTransformAsync(IImageDocument document, uint layerId)
        {
            return _layersManager.PrepareTransformAsync(document, layerId);
        }

        public async Task SetTransformMatrixAsync(IImageDocument document, uint layerId, Matrix matrix, CancellationToken cancellationToken)
        {
            SetTransformMatrixParameters parameters = new SetTransformMatrixParameters()
            {
                LayerID = layerId,
                Matrix = matrix
            };

            // Waits for the manager's call to finish before recording "Free Transform: Apply". The
            // layer ID and matrix travel in one parameters object.
            await _layersManager.SetTransformMatrixWaitRenderAsync(document, parameters, cancellationToken);

            var label = $"{TranslatorExtension.Translate("Free Transform")}: {TranslatorExtension.Translate("Apply")}";
            _historyService.AddStep(label, cancellationToken);

            Analytics.SendAsync(AnalyticsEventsEnum.FreeTransformApply, photoId: document?.Guid).DontAwait();
        }

        /// <summary>
        /// Only reports the cancel to analytics and returns that task. No layer state or history is
        /// touched here.
        /// </summary>
        public Task CancelTransformAsync()
        {
            return Analytics.SendAsync(AnalyticsEventsEnum.FreeTransformCancel);
        }

        /// <summary>
        /// Counts upward from 1 and returns the first "Merged Layer N" not already used. With
        /// "Merged Layer 1" and "Merged Layer 3" present it returns "Merged Layer 2". The prefix is
        /// not translated.
        /// </summary>
        private string GetMergedLayerName(IImageDocument document)
        {
            int i = 1;
            var layerNames = document.Layers.Select(x => x.Name).ToList();
            while (true)
            {
                var name = "Merged Layer " + i.ToString();
                if (!layerNames.Contains("Merged Layer " + i.ToString()))
                {
                    return name;
                }
                i++;
            }
        }

        /// <summary>
        /// The step's title is the translated "Rename", and its value is the new name as given.
        /// </summary>
        public void SetLayerName(IImageDocument document, uint layerId, string name, CancellationToken cancellationToken)
        {
            _layersManager.SetLayerName(document, layerId, name);

            _historyService.AddStep(new AddStepParameters(
                TranslatorExtension.Translate("Rename"),
                name
                ),
                cancellationToken);
        }

        /// <summary>
        /// Returns false when Layers is null. With 19 layers it returns true; with 20 it returns
        /// false.
        /// </summary>
        public bool CanAddNewLayer(IImageDocument document)
        {
            return _layersManager != null 
                && (document.Layers != null && document.Layers.Count < MaxLayersCount);
        }

        /// <summary>
        /// This method and the three below use the null-conditional operator on the manager field
        /// and do nothing when it is null.
        /// </summary>
        public void BackupDisableColdHotPixels(IImageDocument document)
        {
            _layersManager?.BackupDisableColdHotPixels(document);
        }

        public void RestoreColdHotPixels(IImageDocument document)
        {
            _layersManager?.RestoreColdHotPixels(document);
        }

        public void SaveColdHotPixels()
        {
            _layersManager?.SaveColdHotPixels();
        }

        public void DisableColdHotPixels(IImageDocument document)
        {
            _layersManager?.DisableColdHotPixels(document);
        }

        /// <summary>
        /// Prefers the current filter's original name. With no current filter it falls back to
        /// "Image Layer" or "Adjustment Layer" by the current layer's type, and any type other than
        /// Image counts as adjustment.
        /// </summary>
        private string GetLabel(IImageDocument document)
        {
            return document.CurrentFilter?.NameOriginal
                   ?? (document.CurrentLayer.LayerType is LayerTypeEnum.Image
                       ? "Image Layer"
                       : "Adjustment Layer");
        }
    }
}
