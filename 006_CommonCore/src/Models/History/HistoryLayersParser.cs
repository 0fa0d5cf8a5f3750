/*
 * Converts between a history step's descriptor plist dictionary and a ParsedDocumentState.
 * Deserialize reads the orientation, crop, active layer index, an optional hidden initial layer
 * and the Layers array into HistoryLayerInfo records, treating the first Layers entry as the
 * original image layer. Serialize writes the reverse: the active index, creation info, the initial
 * layer when the first layer is hidden, the remaining layers, the crop description and any
 * non-default orientation. Each layer keeps the DictionaryNode it was read from. On writing, mask
 * and texture keys are added to that same node only when they are absent, so other keys read from
 * the file are written back as they were.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Common.Core.DataModels.History;
using Common.Core.DTO;
using Common.Core.Helpers;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Document;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.History
{
    /// <summary>
    /// Разбирает History descriptor.plist файл и восстанавливает состояние слоев
    /// </summary>
    public static class HistoryLayersParser
    {
        #region Consts

        /// <summary>
        /// These keys are read in GetHistoryLayerInfo and written in SerializeLayer, so both sides
        /// share one spelling.
        /// </summary>
        private const string HistoryMaskNameString = "HistoryMaskName";

        private const string HistoryMaskStateString = "HistoryMaskState";

        private const string TexturePathString = "TexturePath";

        private const string HistoryTextureNameString = "HistoryTextureName";

        #endregion

        /// <summary>
        /// A thin public entry point; all of the reading happens in ParseState.
        /// </summary>
        public static ParsedDocumentState Deserialize(DictionaryNode rootNode)
        {
            return ParseState(rootNode);
        }

        public static (DictionaryNode descriptor, DictionaryNode cropDescription) Serialize(ParsedDocumentState parsedDocumentState,
            Size imageSize, IApplicationInfo applicationInfo)
        {
            var descriptor = new DictionaryNode();
            // Written under the same ActiveLayerIndex key that ParseState reads back.
            descriptor.Add("ActiveLayerIndex", new IntegerNode(parsedDocumentState.CurrentLayerPos));
            descriptor.Add("CreationInfo", PListHelper.CreationInfo(applicationInfo));

            // Built first because whether it exists decides whether the first layer is skipped
            // from Layers below.
            var initialLayer = SerializeInitialLayer(parsedDocumentState);

            if (initialLayer != null)
            {
                descriptor.Add("InitialLayerDictionary", initialLayer);
            }

            if (parsedDocumentState.Layers != null)
            {
                var layers = new ArrayNode();

                // Skip(1) keeps the hidden first layer from appearing twice. For example, layers
                // [hidden, A, B] give InitialLayerDictionary = hidden and Layers = [A, B].
                foreach (var layer in initialLayer != null ? parsedDocumentState.Layers.Skip(1) : parsedDocumentState.Layers)
                {
                    layers.Add(SerializeLayer(layer));
                }

                // The Layers key is left out entirely when Layers is null; an empty list gives an
                // empty array.
                descriptor.Add("Layers", layers);
            }

            // A null crop gives no CropDescription key; the location is converted against the
            // passed image size.
            var cropDescriptor = SerializeCropDescription(parsedDocumentState.CropAdjustment, imageSize);

            if (cropDescriptor != null)
            {
                descriptor.Add("CropDescription", cropDescriptor);
            }

            var orientation = SerializeImageOrientation(parsedDocumentState.ImageOrientation);

            if (orientation != null)
            {
                // Written only for orientations other than top-left; see
                // SerializeImageOrientation.
                descriptor.Add("kMPHistoryDictionaryOrientationKey", orientation);
            }

            // The crop dictionary is returned as well as being stored inside the descriptor, and
            // it is null when there is no crop.
            return (descriptor, cropDescriptor);
        }

        private static ParsedDocumentState ParseState(DictionaryNode rootNode)
        {
            // Чтение CropDescription
            var parser = new StateParserModel();

            var parsedDocumentState = new ParsedDocumentState();

            parsedDocumentState.ImageOrientation = parser.GetImageOrientation(rootNode);

            parsedDocumentState.CropAdjustment = parser.GetCropDescription(rootNode);

            // The value is read as a long and narrowed to int.
            parsedDocumentState.CurrentLayerPos = (int)PListParseHelper.GetValueLongNode(rootNode, "ActiveLayerIndex");

            var layers = new List<HistoryLayerInfo>();

            var initialLayer = PListParseHelper.GetDictionaryNode(rootNode, "InitialLayerDictionary");

            // The initial layer is added only when its Hidden flag is true, and it then takes
            // index 0. Every Layers entry moves down one place, which mirrors the Skip(1) in
            // Serialize.
            if (initialLayer != null &&
                PListParseHelper.GetValueBooleanNode(initialLayer, "Hidden"))
            {
                layers.Add(GetHistoryLayerInfo(initialLayer, false));
            }

            var layersNode = PListParseHelper.GetArrayNode(rootNode, "Layers");

            if (layersNode != null)
            {
                for (int i = 0; i < layersNode.Count; i++)
                {
                    var layerNode = layersNode[i] as DictionaryNode;
                    // The first Layers entry counts as the original layer. It is classed as an
                    // image layer whatever its texture keys, and its PreferredCanvasSize becomes
                    // the state's.
                    var isOriginalLayer = i == 0;
                    var historyLayerInfo = GetHistoryLayerInfo(layerNode, isOriginalLayer);

                    layers.Add(historyLayerInfo);

                    if (isOriginalLayer)
                    {
                        parsedDocumentState.PreferredStateCanvasSize = historyLayerInfo.PreferredCanvasSize;
                    }
                }
            }

            parsedDocumentState.Layers = layers;

            // If the original layer gave no usable size (an empty size, or no layers at all), the
            // crop image size is read from the root node instead.
            parsedDocumentState.PreferredCropImageSize = parsedDocumentState.PreferredStateCanvasSize.IsEmpty ?
                parser.GetCropImageSize(rootNode) : parsedDocumentState.PreferredStateCanvasSize;

            return parsedDocumentState;
        }

        internal static HistoryLayerInfo GetHistoryLayerInfo(DictionaryNode layerNode, bool isOriginalLayer = false)
        {
            var historyLayerInfo = new HistoryLayerInfo();

            // The source node is kept so that SerializeLayer can write it back with its unread
            // keys intact.
            historyLayerInfo.Node = layerNode;

            historyLayerInfo.TexturePath = PListParseHelper.GetValueStringNode(layerNode, TexturePathString);

            historyLayerInfo.HistoryTextureName = PListParseHelper.GetValueStringNode(layerNode, HistoryTextureNameString);

            // A layer is an image layer when it has a texture path or a history texture name, or
            // when it is the original layer. For example, a layer that has only a mask is
            // NonImageLayer.
            historyLayerInfo.LayerType = !string.IsNullOrEmpty(historyLayerInfo.TexturePath) ||
                                         !string.IsNullOrEmpty(historyLayerInfo.HistoryTextureName) ||
                                         isOriginalLayer ?
                LayerTypeEnum.ImageLayer : LayerTypeEnum.NonImageLayer;

            var preferredSizeString = PListParseHelper.GetValueStringNode(layerNode, "PreferredCanvasSize");

            // The size is stored as a string and parsed through CommonHelper.
            historyLayerInfo.PreferredCanvasSize = CommonHelper.ParseSizeFromString(preferredSizeString);

            // Mask history comes from the HistoryBrushStack array of this layer.
            historyLayerInfo.MaskHistoryInfo =
                SerializeMaskHelper.DeserializeMaskHistory(PListParseHelper.GetArrayNode(layerNode, "HistoryBrushStack"));

            var maskNameString = PListParseHelper.GetValueStringNode(layerNode, HistoryMaskNameString);

            // The mask is stored as a file name, and only the part without its extension is parsed
            // as a Guid. A name that is not a Guid leaves HistoryMaskName unset.
            if (!string.IsNullOrEmpty(maskNameString) &&
                Guid.TryParse(System.IO.Path.GetFileNameWithoutExtension(maskNameString), out var maskId))
            {
                historyLayerInfo.HistoryMaskName = maskId;
            }

            var maskStateString = PListParseHelper.GetValueStringNode(layerNode, HistoryMaskStateString);

            // Same file-name-to-Guid rule as the mask name.
            if (!string.IsNullOrEmpty(maskStateString) &&
                Guid.TryParse(System.IO.Path.GetFileNameWithoutExtension(maskStateString), out var maskState))
            {
                historyLayerInfo.MaskState = maskState;
            }

            // LayerUUID feeds ID and Identifier feeds State; a value that does not parse leaves
            // the field at its default.
            if (Guid.TryParse(PListParseHelper.GetValueStringNode(layerNode, "LayerUUID"), out var uuid))
            {
                historyLayerInfo.ID = uuid;
            }

            if (Guid.TryParse(PListParseHelper.GetValueStringNode(layerNode, "Identifier"), out var identifier))
            {
                historyLayerInfo.State = identifier;
            }

            return historyLayerInfo;
        }

        /// <summary>
        /// При наличии скрытого исходного слоя - добавляет его в дескриптор
        /// </summary>
        private static DictionaryNode SerializeInitialLayer(ParsedDocumentState parsedDocumentState)
        {
            // A null state throws, whereas a null Layers list just means there is no initial
            // layer.
            if (parsedDocumentState == null)
            {
                throw new ArgumentNullException(nameof(parsedDocumentState));
            }

            // True only when a first layer exists and is marked hidden.
            var isHiddenLayerPresent = parsedDocumentState.Layers?.FirstOrDefault() is { } initialLayer &&
                                       initialLayer.IsHidden;

            return isHiddenLayerPresent ? SerializeLayer(parsedDocumentState.Layers.First(), true) : null;
        }

        /// <summary>
        /// Конвертирует ориентацию для записи в дескриптор
        /// </summary>
        private static IntegerNode SerializeImageOrientation(ImageOrientationEnum imageOrientation)
        {
            // Top-left is treated as the default and is not written at all.
            if (imageOrientation == ImageOrientationEnum.KMipImageOrientationTopLeft)
            {
                return null;
            }

            return new IntegerNode((int) imageOrientation);
        }

        /// <summary>
        /// Конвертирует информацию кадрирования для записи в дескриптор
        /// </summary>
        private static DictionaryNode SerializeCropDescription(ICropAdjustment cropAdjustment, Size imageSize)
        {
            if (cropAdjustment == null)
            {
                return null;
            }

            // The angle and location are converted into the descriptor's convention. The location
            // depends on the angle, the image size and the crop size.
            var rotation = CropDataConverter.AngleConvertToDocument(cropAdjustment.CropAngle);
            
            var documentLocation = CropDataConverter.CropLocationToDocument(
                cropAdjustment.CropAngle, cropAdjustment.CropLocation, imageSize, cropAdjustment.CropSize);

            // Aspect ratio and guidesType are always written as zero. Key names are written
            // verbatim, so changing their spelling changes the stored format.
            return new DictionaryNode()
            {
                {"aspectRatioHeight", new RealNode(0)},
                {"aspectRatioWidht", new RealNode(0)},
                {"cropRectHeight", new RealNode(cropAdjustment.CropSize.Height)},
                {"cropRectWidht", new RealNode(cropAdjustment.CropSize.Width)},
                {"cropRectX", new RealNode(documentLocation.X)},
                {"cropRectY", new RealNode(documentLocation.Y)},
                {"guidesType", new RealNode(0)},
                {"imageSizeHeight", new RealNode(imageSize.Height)},
                {"imageSizeWidht", new RealNode(imageSize.Width)},
                {"rotation", new RealNode(rotation)}
            };
        }

        private static DictionaryNode SerializeLayer(HistoryLayerInfo layerInfo, bool isInitialLayer = false)
        {
            // The layer's own node is changed in place and returned, so the descriptor holds that
            // same object.
            var node = layerInfo.Node;

            // The key is added only when the value's string is non-empty and the node lacks the
            // key; values already read from the file are never overwritten.
            if (layerInfo.HistoryMaskName.ToString() is { } maskName && !string.IsNullOrEmpty(maskName) &&
                !node.ContainsKey(HistoryMaskNameString))
            {
                node.Add(HistoryMaskNameString, new StringNode(maskName));
            }

            if (layerInfo.MaskState.ToString() is { } maskState && !string.IsNullOrEmpty(maskState) &&
                !node.ContainsKey(HistoryMaskStateString))
            {
                node.Add(HistoryMaskStateString, new StringNode(maskState));
            }

            // TexturePath is never written for the initial layer, although HistoryTextureName is.
            if (!string.IsNullOrEmpty(layerInfo.TexturePath) && !isInitialLayer && !node.ContainsKey(TexturePathString))
            {
                node.Add(TexturePathString, new StringNode(layerInfo.TexturePath));
            }

            if (!string.IsNullOrEmpty(layerInfo.HistoryTextureName) && !node.ContainsKey(HistoryTextureNameString))
            {
                node.Add(HistoryTextureNameString, new StringNode(layerInfo.HistoryTextureName));
            }

            return node;
        }
    }
}
