/*
 * Applies a saved history state to an open image document by reading orientation, crop, the active
 * layer index and the layer list from a property-list root node, then rebuilding the document's
 * layers from them. The path-based SetHistoryStep loads the root node through the document's
 * history manager and wraps the step's "resources" in a StateTemplateWrapper. The node-based
 * overload takes the node directly. Each runs its own ParseState, which applies orientation and
 * crop, refills the existing first layers through ParseLayerData, and appends one new layer per
 * further entry through ParseLayer. The returned result carries an error code, the stored active
 * layer index and whether the orientation changed.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Services;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Files.Helpers;
using MiplWrapper;
using PListNet.Nodes;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace Common.Core.Models.HistoryStep.mipl
{
	public class DeserializeHistoryStepBaseMipl
	{
		#region Private fields
		/// <summary>
		/// Passed to SetImageOrientation so that brushes receive the new flip/rotate info along
		/// with the renderer and the layers.
		/// </summary>
		private IBrushService _brushService;
		#endregion Private fields

		public DeserializeHistoryStepBaseMipl(IBrushService brushService)
		{
			_brushService = brushService;
		}

		/// <summary>
		/// The result starts as CommonError, so any exception other than cancellation is logged and
		/// that result is returned. In this path, orientation, crop and the active index come from
		/// the StateTemplateWrapper rather than from the root node.
		/// </summary>
		public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, string pathToStep, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T : IImageDocument
		{
			IDeserializeHistoryStepResult result = new DeserializeHistoryStepResult(DocumentErrorsEnum.CommonError, string.Empty);
			try
			{
				DictionaryNode rootNode = document.HistoryManager.GetHistoryStateRootNode(pathToStep);
				// The template is what the second ParseState reads orientation, crop description
				// and ActiveLayerIndex from.
				var stateTemplate = new StateTemplateWrapper(pathToStep, "resources");

				result = await ParseState(rootNode, stateTemplate, document, deserializeSpecific, renderManager, layersManager, cancellationToken);
			}
			catch (OperationCanceledException)
			{
				// Cancellation is rethrown rather than logged, so the caller can leave its loading
				// state and pass the cancellation on.
				throw;
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
			}
			return result;
		}

		/// <summary>
		/// This overload has no exception handling, so parse failures reach the caller as
		/// exceptions instead of as a CommonError result.
		/// </summary>
		public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, DictionaryNode rootNode, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T : IImageDocument
		{
			return await ParseState(rootNode, document, deserializeSpecific, renderManager, layersManager, cancellationToken);
		}

		#region Private methods

		/// <summary>
		/// Returns true only when the requested orientation differs from the current one; otherwise
		/// nothing is touched. The flip-rotate info is set first because the renderer, brushes,
		/// layers and image size all read it afterwards, and the UI is notified last.
		/// </summary>
		private static bool SetImageOrientation(IImageDocument document, IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, ImageOrientationEnum imageOrientation)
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
		/// Returns whether a crop was applied. If both crops are null, it returns false. If the
		/// storage has no crop, or its crop differs from the new one, CropImage runs and the method
		/// returns true. If the two are equal, nothing is done; for example, a null stored crop
		/// with a non-null new crop triggers CropImage.
		/// </summary>
		private static async Task<bool> SetCropDescription(IImageDocument document, ICropAdjustment cropAdjustment, IImageStorage imageStorage, CropManager cropManager, CancellationToken cancellationToken)
		{
			if (imageStorage?.CropAdjustment == null && cropAdjustment == null)
			{
				return false;
			}

			if (imageStorage.CropAdjustment == null || !imageStorage.CropAdjustment.Equals(cropAdjustment))
			{
				await cropManager.CropImage(document, cropAdjustment, cancellationToken);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Node-based parse: orientation, crop, active index and layers are all read from the root
		/// node.
		/// </summary>
		private async Task<IDeserializeHistoryStepResult> ParseState<T>(DictionaryNode rootNode, T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, CancellationToken cancellationToken) where T : IImageDocument
		{
			// The error code starts as NoError and the result is replaced by each appended layer's
			// result.
			IDeserializeHistoryStepResult result = new DeserializeHistoryStepResult(DocumentErrorsEnum.NoError, string.Empty) { CurrentLayerPosition = 0, OrientationCanged = false };
			var parser = new StateParserModel();

			var preferredCanvasSize = parser.GetPreferredCanvasSize(rootNode);
			LayerParserModel lPars = new LayerParserModel(layersManager, preferredCanvasSize);

			ImageOrientationEnum imageOrientation = parser.GetImageOrientation(rootNode);
			ICropAdjustment cropper = parser.GetCropDescription(rootNode);
			// When the preferred canvas size is empty, the crop image size stored in the node is
			// used instead. The crop is then rescaled from that size to the document's current
			// image size.
			var sizeForCrop = !preferredCanvasSize.IsEmpty ? preferredCanvasSize : parser.GetCropImageSize(rootNode);
			cropper = CropHelper.ChangeCropCanvasSize(cropper, sizeForCrop, document.ImageStorage.ImageInfo.ImageSize);
			// Orientation is applied before the crop, and the crop is awaited before any layer
			// data is written.
			var orientationChanged = SetImageOrientation(document, renderManager, layersManager, _brushService, imageOrientation);
			await SetCropDescription(document, cropper, document.ImageStorage, document.CropManager, cancellationToken);

			// Read as a long and narrowed to int when copied into the result.
			long curLayerIndexV = PListParseHelper.GetValueLongNode(rootNode, "ActiveLayerIndex");
			DictionaryNode initialLayerDictionary = PListParseHelper.GetDictionaryNode(rootNode, "InitialLayerDictionary");

			ArrayNode layerArray = PListParseHelper.GetArrayNode(rootNode, "Layers");

			// A hidden first layer marks a masked document: its data comes from
			// InitialLayerDictionary, and the visible layers sit one index higher.
			var initialLayer = document.Layers.First();
			bool isMasked = initialLayer.IsHidden;

			if (isMasked)
			{
				ParseLayerData(lPars, document, deserializeSpecific, layersManager, initialLayerDictionary, initialLayer, cancellationToken);
			}

			if (layerArray != null)
			{
				for (int i = 0; i < layerArray.Count; i++)
				{
					DictionaryNode layerNode = layerArray[i] as DictionaryNode;

					// The first entry fills an existing layer instead of adding one: Layers[1]
					// when masked, otherwise the first layer. For example, a masked document with
					// three entries sends entry 0 to Layers[1] and appends entries 1 and 2.
					if (i == 0)
					{
						if (isMasked)
						{
							ParseLayerData(lPars, document, deserializeSpecific, layersManager, layerNode, document.Layers[1], cancellationToken);
						}
						else
						{
							ParseLayerData(lPars, document, deserializeSpecific, layersManager, layerNode, initialLayer, cancellationToken);
						}
					}
					else
					{
						// Each later entry is added after the current last layer. A failing entry
						// stops the loop and returns without setting the active index or the
						// orientation flag.
						result = ParseLayer(lPars, document, deserializeSpecific, layersManager, layerNode, cancellationToken);
						if (result.ErrorCode != DocumentErrorsEnum.NoError)
						{
							return result;
						}

						// After each appended layer, the canvas is resized whenever a preferred
						// size is known and the image size differs from it.
						if (!preferredCanvasSize.IsEmpty && document.ImageStorage.ImageInfo.ImageSize != preferredCanvasSize)
						{
							layersManager.ChangeCanvasSize(document, preferredCanvasSize);
						}
					}
				}
			}

			// The active index and orientation flag are copied into the result after all layers
			// are parsed.
			result.CurrentLayerPosition = (int)curLayerIndexV;
			result.OrientationCanged = orientationChanged;

			return result;
		}

		/// <summary>
		/// Template-based parse: orientation, crop and the active index come from the template,
		/// while canvas size and layers still come from the root node.
		/// </summary>
		private async Task<IDeserializeHistoryStepResult> ParseState<T>(DictionaryNode rootNode, StateTemplateWrapper stateTemplate, T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, CancellationToken cancellationToken) where T : IImageDocument
		{
			IDeserializeHistoryStepResult result = new DeserializeHistoryStepResult(DocumentErrorsEnum.NoError, string.Empty) { CurrentLayerPosition = 0, OrientationCanged = false };
			var parser = new StateParserModelMipl();

			var prefSize = parser.GetPreferredCanvasSize(rootNode);
			LayerParserModel lPars = new LayerParserModel(layersManager, prefSize);

			ImageOrientationEnum imageOrientation = parser.GetImageOrientation(stateTemplate);
			ICropAdjustment cropper = parser.GetCropDescription(stateTemplate);
			var sizeForCrop = !prefSize.IsEmpty ? prefSize : parser.GetCropImageSize(rootNode);
			cropper = CropHelper.ChangeCropCanvasSize(cropper, sizeForCrop, document.ImageStorage.ImageInfo.ImageSize);
			var orientationChanged = SetImageOrientation(document, renderManager, layersManager, _brushService, imageOrientation);
			await SetCropDescription(document, cropper, document.ImageStorage, document.CropManager, cancellationToken);

			// Already an int here, unlike the long read in the node-based parse.
			int curLayerIndexV = stateTemplate.GetIntParam("ActiveLayerIndex");
			DictionaryNode initialLayerDictionary = PListParseHelper.GetDictionaryNode(rootNode, "InitialLayerDictionary");
			ArrayNode layerArray = PListParseHelper.GetArrayNode(rootNode, "Layers");


			var initialLayer = document.Layers.First();
			// Same masked-document rule as the node-based parse: the initial layer is refilled
			// from InitialLayerDictionary.
			bool isMasked = initialLayer.IsHidden;
			if (isMasked)
			{
				ParseLayerData(lPars, document, deserializeSpecific, layersManager, initialLayerDictionary, initialLayer, cancellationToken);
			}

			if (layerArray != null)
			{
				for (int i = 0; i < layerArray.Count; i++)
				{
					DictionaryNode layerNode = layerArray[i] as DictionaryNode;

					// The first entry reuses Layers[1] or the first layer, and later entries are
					// appended, exactly as in the node-based parse.
					if (i == 0)
					{
						if (isMasked)
						{
							ParseLayerData(lPars, document, deserializeSpecific, layersManager, layerNode, document.Layers[1], cancellationToken);
						}
						else
						{
							ParseLayerData(lPars, document, deserializeSpecific, layersManager, layerNode, initialLayer, cancellationToken);
						}
					}
					else
					{
						// An error stops parsing and returns that result directly.
						result = ParseLayer(lPars, document, deserializeSpecific, layersManager, layerNode, cancellationToken);
						if (result.ErrorCode != DocumentErrorsEnum.NoError)
						{
							return result;
						}

						// Keeps the canvas at the preferred size after each appended layer.
						if (!prefSize.IsEmpty && document.ImageStorage.ImageInfo.ImageSize != prefSize)
						{
							layersManager.ChangeCanvasSize(document, prefSize);
						}
					}
				}
			}

			result.CurrentLayerPosition = curLayerIndexV;
			result.OrientationCanged = orientationChanged;

			return result;
		}

		/// <summary>
		/// Maps a stored layer position to a document index, adding one when the first layer is
		/// hidden; an out-of-range index falls back to the first layer. For example, position 2 in
		/// a masked four-layer document selects Layers[3], while in a three-layer document it
		/// selects the first layer.
		/// </summary>
		private static void SelectActiveLayer(IImageDocument document, ILayersManager layersManager, int layerPos)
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

			if (layer != null)
			{
				layersManager.SetCurrentLayer(document, layer.ID);
			}
		}

		/// <summary>
		/// The filters group is parsed and passed to the layers manager first, and its identifier
		/// is copied to the layer and its workspace. Then layer values and the mask are applied.
		/// Cancellation is checked between steps and surfaces as OperationCanceledException. The
		/// layer must be a Layer instance, and NoError is returned whenever no exception occurs.
		/// </summary>
		private static DocumentErrorsEnum ParseLayerData<T>(LayerParserModel layerParserModel, T document, IDeserializeSpecific<T> deserializeSpecific,
			ILayersManager layersManager, DictionaryNode layerNode, ILayer layer, CancellationToken cancellationToken) where T : IImageDocument
		{
			DeserializeFiltersGroup fParser = new DeserializeFiltersGroup(document.CacheManager, document.NumberGeneratorService);
			cancellationToken.ThrowIfCancellationRequested();
			IFiltersGroupDTO fltGroup = fParser.ParseFiltersGroup(layerNode, layer, deserializeSpecific);
			cancellationToken.ThrowIfCancellationRequested();
			layersManager.UpdateFilterGroup(document, layer.ID, fltGroup, cancellationToken);
			layer.FiltersGroup.GroupIdentifier = fltGroup.GroupIdentifier;
			(layer as Layer).IsWorkspaceChanged = false;
			(layer as Layer).SetWorkspaceId(fltGroup.GroupIdentifier);

			cancellationToken.ThrowIfCancellationRequested();
			layerParserModel.SetLayerValues(document, layerNode, (Layer)layer, layer.IsBaseLayer);
			cancellationToken.ThrowIfCancellationRequested();
			HistoryLayerInfo historyLayersInfo = HistoryLayersParser.GetHistoryLayerInfo(layerNode, false);
			layerParserModel.SetLayerMask(document, historyLayersInfo, layer, cancellationToken);
			return DocumentErrorsEnum.NoError;
		}

		/// <summary>
		/// Fails with CommonError on an empty document. An entry with neither TexturePath nor
		/// HistoryTextureName becomes an adjustment layer; otherwise an image file is resolved,
		/// loaded and added as an image layer. The new layer is then filled by ParseLayerData.
		/// </summary>
		private static IDeserializeHistoryStepResult ParseLayer<T>(LayerParserModel layerParserModel, T document, IDeserializeSpecific<T> deserializeSpecific,
			ILayersManager layersManager, DictionaryNode layerNode, CancellationToken cancellationToken) where T : IImageDocument
		{
			if (document.Layers.Count == 0)
			{
				return new DeserializeHistoryStepResult(DocumentErrorsEnum.CommonError, string.Empty);
			}

			// New layers are always inserted after the last existing layer, so entries keep their
			// stored order.
			uint layerId = document.Layers.Last().ID;
			string textureKey = PListParseHelper.GetValueStringNode(layerNode, "TexturePath");
			string historyTextureName = PListParseHelper.GetValueStringNode(layerNode, "HistoryTextureName");

			ILayer layer = null;

			if (string.IsNullOrEmpty(textureKey) && string.IsNullOrEmpty(historyTextureName))
			{
				// Adjustment layer
				layer = layersManager.AddAdjustmentLayerAfterLayer(document, layerId, cancellationToken);
			}
			else
			{
				// Image layers
				string fileName = string.Empty;
				cancellationToken.ThrowIfCancellationRequested();
				if (!string.IsNullOrEmpty(textureKey))
				{
					// The TexturePath key is resolved through the cache first. If that yields no
					// path, the HistoryTextureName resource path is used.
					fileName = document.CacheManager.GetPathFileByKey(textureKey);
				}
				cancellationToken.ThrowIfCancellationRequested();
				if (string.IsNullOrEmpty(fileName))
				{
					fileName = document.CacheManager.GetFullPathToResource(historyTextureName);
				}
				// Raw files are rejected with FileNotSupportError and the extension as the
				// message.
				var(valResult,str) = ValidateRaw(fileName);
				if (!valResult) return new DeserializeHistoryStepResult(DocumentErrorsEnum.FileNotSupportError, str);

				// A null image aborts this layer with CommonError.
				IMiplImage layerImg = LoadImage(document.CacheManager, deserializeSpecific, fileName, cancellationToken);
				if (layerImg == null)
				{
					return new DeserializeHistoryStepResult(DocumentErrorsEnum.CommonError, string.Empty);
				}
				cancellationToken.ThrowIfCancellationRequested();
				layer = layersManager.AddImageLayerAfterLayer(document, new AddImageLayerParameters(layerImg, Path.GetFileName(fileName), fileName, layerId, false, false), cancellationToken);
				// A layer restored from a history texture is marked as having a modified original
				// texture.
				if (!string.IsNullOrEmpty(historyTextureName))
				{
					(layer as Layer).SetLayerOriginalTextureModyfied();
				}
			}

			return new DeserializeHistoryStepResult(ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, layerNode, layer, cancellationToken), string.Empty);
		}

		/// <summary>
		/// Compressed data cached for the file takes precedence; otherwise the document-specific
		/// loader reads the file.
		/// </summary>
		private static IMiplImage LoadImage<T>(ICacheManager cacheManager, IDeserializeSpecific<T> deserializeSpecific, string fileName, CancellationToken cancellationToken) where T : IImageDocument
		{
			var compressedImage = cacheManager.GetCompressData(fileName, cancellationToken);
			if (compressedImage == null)
			{
				return deserializeSpecific.LoadImage(fileName, cancellationToken);
			}

			return new MiplImage(IOContainer.Instance.Resolve<IResultFactory>(), IOContainer.Instance.Resolve<IConvertImageHelper>(), compressedImage);
		}

		/// <summary>
		/// Only when the RawAvailable permission is off are raw extensions rejected, returning
		/// false with the extension (including its leading dot) as the message. Every other case
		/// passes with an empty string.
		/// </summary>
		private static (bool, string) ValidateRaw(string pathToFile)
		{
			string ext = Path.GetExtension(pathToFile);
			if (!ApplicationHelper.IsEnabled(PermissionEnum.RawAvailable))
			{
				if (ImageFileTypes.IsRawExtension(ext?.ToLower()))
					return (false, ext);
			}

			return (true, string.Empty);
		}

		#endregion Private methods
	}
}
