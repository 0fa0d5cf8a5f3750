/*
 * Applies one saved history state, read as a property-list dictionary, to an image document. The
 * orientation is set first, then the crop, converted from the stored canvas size to the document's
 * current size, and then the layers. Existing leading layers get their filters, values and masks
 * overwritten, and each further stored layer is added as a new adjustment or image layer after the
 * last one. The path overload reads the root node from the history manager and turns any failure
 * other than cancellation into a logged warning and an Unknown result, while the node overload
 * lets exceptions through.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Services;
using Common.Files.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using PListNet.Nodes;
using Unity;

namespace Common.Core.Models.HistoryStep
{
    public class DeserializeHistoryStepBase : IDeserializeHistoryStep
    {
        /// <summary>
        /// Passed to SetImageOrientation so the brush state follows a flip or rotate.
        /// </summary>
        private IBrushService _brushService;

        public DeserializeHistoryStepBase(IBrushService brushService)
        {
            _brushService = brushService;
        }

        public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, 
            ILayersManager layersManager, string pathToStep, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T : IImageDocument
        {
            // Starts as Unknown so that a logged failure in the try block still returns an error
            // result rather than success.
            IDeserializeHistoryStepResult result = new DeserializeHistoryStepResult(DocumentErrorsEnum.Unknown, string.Empty);
            try
            {
                DictionaryNode rootNode = document.HistoryManager.GetHistoryStateRootNode(pathToStep);
                result = await ParseState(rootNode, document, deserializeSpecific, renderManager, layersManager, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so callers can end their loading state; only other
                // exceptions are logged and swallowed below.
                throw;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            return result;
        }

        public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, 
            ILayersManager layersManager, DictionaryNode rootNode, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T : IImageDocument
        {
            return await ParseState(rootNode, document, deserializeSpecific, renderManager, layersManager, cancellationToken);
        }

        /// <summary>
        /// Returns false and changes nothing when the stored orientation matches the current one.
        /// Otherwise the flip-rotate info is replaced first, because each following call reads it
        /// back: render manager, brush service, layers manager (passing false), image storage size
        /// and finally the UI refresh.
        /// </summary>
        private static bool SetImageOrientation(IImageDocument document, IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService,  ImageOrientationEnum imageOrientation)
        {
            if (document.FlipRotateImageManager.FlipRotateInfo.GetImageOrientation() == imageOrientation)
            {
                return false;
            }
            document.FlipRotateImageManager.SetFlipRotateInfo(imageOrientation);
            renderManager.SetImageOrientation(document.FlipRotateImageManager.FlipRotateInfo);
            brushService.SetImageOrientation(document, document.FlipRotateImageManager.FlipRotateInfo);
            layersManager.SetImageOrientation(document, document.FlipRotateImageManager.FlipRotateInfo, false);
            document.ImageStorage.UpdateImageSize(document.FlipRotateImageManager.FlipRotateInfo);
            document.FlipRotateImageManager.RaiseUIUpdate();
            return true;
        }

        /// <summary>
        /// Returns false when neither the storage nor the state has a crop, or when the stored crop
        /// equals the current one. Any other combination, including a state without a crop over a
        /// cropped image, is handed to CropImage with the new value, which may be null.
        /// </summary>
        private static async Task<bool> SetCropDescription(IImageDocument document, ICropAdjustment cropAdjustment, IImageStorage imageStorage, CropManager cropManager, CancellationToken cancellationToken)
        {
            if (imageStorage?.CropAdjustment == null && cropAdjustment == null)
            {
                return false;
            }
            if ((imageStorage.CropAdjustment != null) && (imageStorage.CropAdjustment.Equals(cropAdjustment)))
            {
                return false;
            }
            await cropManager.CropImage(document, cropAdjustment, cancellationToken);
            return true;
        }

        private async Task<IDeserializeHistoryStepResult> ParseState<T>(DictionaryNode rootNode, T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, 
            ILayersManager layersManager, CancellationToken cancellationToken) where T : IImageDocument
        {
            // Success with active index 0 and no orientation change is the default. A failed
            // ParseLayer returns its own result instead, without the index or orientation flag set
            // here.
            IDeserializeHistoryStepResult result = new DeserializeHistoryStepResult(DocumentErrorsEnum.Success, string.Empty)
            {
                CurrentLayerPosition = 0, OrientationCanged = false
            };
            var stateParserModel = new StateParserModel();
            Size imageSize = stateParserModel.GetPreferredCanvasSize(rootNode);
            LayerParserModel layerParserModel = new LayerParserModel(layersManager, imageSize);
            ImageOrientationEnum imageOrientation = stateParserModel.GetImageOrientation(rootNode);
            ICropAdjustment cropDescription = stateParserModel.GetCropDescription(rootNode);
            // An empty canvas size falls back to the crop image size stored in the state. The crop
            // is then converted from that size to the document's current image size before being
            // applied.
            Size preferredImageSize = !imageSize.IsEmpty ? imageSize : stateParserModel.GetCropImageSize(rootNode);
            cropDescription = CropHelper.ChangeCropCanvasSize(cropDescription, preferredImageSize, document.ImageStorage.ImageInfo.ImageSize);

            // The orientation is changed before the crop is set, and its return value becomes
            // OrientationCanged in the result.
            bool orientationChanged = SetImageOrientation(document, renderManager, layersManager, _brushService, imageOrientation);
            await SetCropDescription(document, cropDescription, document.ImageStorage, document.CropManager, cancellationToken);
            // ActiveLayerIndex is only read and returned here; selecting that layer is left to the
            // caller.
            var activeLayerIndex = rootNode.GetValueLongNode("ActiveLayerIndex");
            var firstLayerDictionary = rootNode.GetDictionaryNode("InitialLayerDictionary");
            var secondLayersData = rootNode.GetArrayNode("Layers");
            var layer = document.Layers.First();
            // A hidden first layer takes its data from InitialLayerDictionary, and the stored
            // Layers array then starts at Layers[1]. Example: with a hidden first layer and three
            // stored entries, the hidden layer gets InitialLayerDictionary, Layers[1] gets entry
            // 0, and entries 1 and 2 become new layers.
            bool isBlankLayerRemoved = layer.IsHidden;
            if (isBlankLayerRemoved)
            {
                ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, firstLayerDictionary, layer, cancellationToken);
            }
            // Entry 0 reuses an existing layer and each later entry creates one; with no Layers
            // array, no stored entries are applied.
            if (secondLayersData != null)
            {
                for (int layerPos = 0; layerPos < secondLayersData.Count; layerPos++)
                {
                    var layerNode = secondLayersData[layerPos] as DictionaryNode;
                    if (layerPos == 0)
                    {
                        if (isBlankLayerRemoved)
                        {
                            ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, layerNode, document.Layers[1], cancellationToken);
                        }
                        else
                        {
                            ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, layerNode, layer, cancellationToken);
                        }
                    }
                    else
                    {
                        // Each added layer goes after the current last layer, which keeps the
                        // stored order. A failure returns at once, and the orientation, crop and
                        // earlier layers stay applied.
                        result = ParseLayer(layerParserModel, document, deserializeSpecific, layersManager, layerNode, cancellationToken);
                        if (result.ErrorCode != DocumentErrorsEnum.Success)
                        {
                            return result;
                        }
                        // After each added layer the canvas is set back to the stored size if it
                        // differs; this is skipped when the state has no canvas size.
                        if (!imageSize.IsEmpty && document.ImageStorage.ImageInfo.ImageSize != imageSize)
                        {
                            layersManager.ChangeCanvasSize(document, imageSize);
                        }
                    }
                }
            }
            // Set only on the path where every stored layer was applied without an error code.
            result.CurrentLayerPosition = (int) activeLayerIndex;
            result.OrientationCanged = orientationChanged;
            return result;
        }

        private static void SelectActiveLayer(IImageDocument document, ILayersManager layersManager, int layerPos)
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
            if (currentLayer != null)
            {
                layersManager.SetCurrentLayer(document, currentLayer.ID);
            }
        }

        /// <summary>
        /// Overwrites one existing layer from its node. The filters group is parsed and applied,
        /// and its group identifier is copied to the layer and used as workspace ID with the
        /// workspace-changed flag cleared. The layer values and mask are set after that.
        /// Cancellation is checked between steps, so a cancelled load throws part-way. The casts
        /// need a concrete Layer, and the return is always Success, so failures surface only as
        /// exceptions.
        /// </summary>
        private static DocumentErrorsEnum ParseLayerData<T>(LayerParserModel layerParserModel, T document, IDeserializeSpecific<T> deserializeSpecific, 
            ILayersManager layersManager, DictionaryNode layerNode, ILayer layer, CancellationToken cancellationToken) where T : IImageDocument
        {
            var deserializeFiltersGroup = new DeserializeFiltersGroup(document.CacheManager, document.NumberGeneratorService);
            cancellationToken.ThrowIfCancellationRequested();
            var filtersGroup = deserializeFiltersGroup.ParseFiltersGroup(layerNode, layer, deserializeSpecific);
            cancellationToken.ThrowIfCancellationRequested();
            layersManager.UpdateFilterGroup(document, layer.ID, filtersGroup, cancellationToken);
            layer.FiltersGroup.GroupIdentifier = filtersGroup.GroupIdentifier;
            ((Layer) layer).IsWorkspaceChanged = false;
            ((Layer) layer).SetWorkspaceId(filtersGroup.GroupIdentifier);
            cancellationToken.ThrowIfCancellationRequested();
            layerParserModel.SetLayerValues(document, layerNode, (Layer) layer, layer.IsBaseLayer);
            cancellationToken.ThrowIfCancellationRequested();
            var paramSets = HistoryLayersParser.GetHistoryLayerInfo(layerNode);
            layerParserModel.SetLayerMask(document, paramSets, layer, cancellationToken);
            return DocumentErrorsEnum.Success;
        }

        /// <summary>
        /// Appends one stored layer. With neither TexturePath nor HistoryTextureName an adjustment
        /// layer is added; otherwise an image layer is built from the resolved file. Returns
        /// Unknown for an empty layer list or an image that fails to load. Returns a raw-layer
        /// warning with the file extension when raw files are not permitted.
        /// </summary>
        private static IDeserializeHistoryStepResult ParseLayer<T>(LayerParserModel layerParserModel, T document, IDeserializeSpecific<T> deserializeSpecific,
            ILayersManager layersManager, DictionaryNode layerNode, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            var layers = document.Layers;
            if (layers.Count == 0)
            {
                return new DeserializeHistoryStepResult(DocumentErrorsEnum.Unknown, string.Empty);
            }
            var lastLayerId = layers.Last().ID;
            var texturePath = layerNode.GetValueStringNode("TexturePath");
            var historyTextureName = layerNode.GetValueStringNode("HistoryTextureName");
            ILayer layer = null;
            bool hasTexturePath = !string.IsNullOrEmpty(texturePath);
            bool hasOriginalTextureName = !string.IsNullOrEmpty(historyTextureName);
            if (!hasTexturePath && !hasOriginalTextureName)
            {
                layer = ((ICommonLayersManager)layersManager).AddAdjustmentLayerAfterLayer(document, lastLayerId, cancellationToken);
            }
            else
            {
                string path = string.Empty;
                cancellationToken.ThrowIfCancellationRequested();
                // The cache key is resolved first. The history texture resource name is the
                // fallback when there is no key or the key resolves to an empty path.
                if (!string.IsNullOrEmpty(texturePath))
                {
                    path = document.CacheManager.GetPathFileByKey(texturePath);
                }
                cancellationToken.ThrowIfCancellationRequested();
                if (string.IsNullOrEmpty(path))
                {
                    path = document.CacheManager.GetFullPathToResource(historyTextureName);
                }
                var isRawFileValid = ValidateRaw(path);
                if (!isRawFileValid.IsRawLayerValid)
                {
                    return new DeserializeHistoryStepResult(DocumentErrorsEnum.DocumentRawLayerWarning, isRawFileValid.RawExtension);
                }
                var imageData = LoadImage(document.CacheManager, deserializeSpecific, path, cancellationToken);
                if (imageData == null)
                {
                    return new DeserializeHistoryStepResult(DocumentErrorsEnum.Unknown, string.Empty);
                }
                cancellationToken.ThrowIfCancellationRequested();
                var isCompressData = ValidateIsCompressedData(path);
                var addLayerParams = new AddImageLayerParameters(imageData, Path.GetFileName(path), path, lastLayerId, compressData: isCompressData);
                layer = layersManager.AddImageLayerAfterLayer(document, addLayerParams, cancellationToken);
                // A layer restored from a history texture is marked as having a modified original
                // texture.
                if (!string.IsNullOrEmpty(historyTextureName))
                {
                    ((Layer) layer).SetLayerOriginalTextureModyfied();
                }
            }
            return new DeserializeHistoryStepResult(ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, layerNode, layer, cancellationToken), string.Empty);
        }

        private static IMiplImage LoadImage<T>(ICacheManager cacheManager, IDeserializeSpecific<T> deserializeSpecific, string fileName, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            // Compressed cache data is used first. Otherwise the image is read from the file.
            List<byte> compressedData = cacheManager.GetCompressData(fileName, cancellationToken);
            if (compressedData != null)
            {
                // The decoding helpers are resolved from the container on each call.
                return new MiplImage(IOContainer.Instance.Resolve<IResultFactory>(),IOContainer.Instance.Resolve<IConvertImageHelper>(), compressedData);
            }
            return deserializeSpecific.LoadImage(fileName, cancellationToken);
        }
        

        /// <summary>
        /// Without the raw-history permission, a file whose lower-cased extension is a raw type is
        /// rejected and its extension returned for the warning; with the permission every file
        /// passes.
        /// </summary>
        private static (bool IsRawLayerValid, string RawExtension) ValidateRaw(string pathToFile)
        {
            var extension = Path.GetExtension(pathToFile);
            if (!ApplicationHelper.IsEnabled(PermissionEnum.PermissionToWriteHistoryInRaw))
            {
                if (ImageFileTypes.IsRawExtension(extension?.ToLower()))
                {
                    return (false, extension);
                }
            }
            return (true, string.Empty);
        }

        /// <summary>
        /// Matches the extension without regard to case; a match makes the new image layer keep
        /// compressed data.
        /// </summary>
        private static bool ValidateIsCompressedData(string pathToFile)
        {
            return Path.GetExtension(pathToFile).EqualsIgnoreCase(".miplcompressedimagedata");
        }
        
    }
}
