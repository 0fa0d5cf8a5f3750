/*
 * Turns the current state of an image document into plist nodes for one history step.
 * SerializeDocumentState resets the shared _result and builds a ParsedDocumentState from the
 * document's orientation, crop, current layer index, canvas size and visible layers. It then hands
 * that state to HistoryLayersParser to produce the state and crop nodes. While layers are walked,
 * the helpers add each cache file the step depends on to _result.CachedFilesNames and record the
 * base layer's file as OriginalFileName. Mask handling also writes back to the layer and refreshes
 * its mask cache, so serializing changes the document as well as reading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
	public class HistoryStepSerializer
	{
		private readonly IApplicationInfo _applicationInfo;

		private readonly ILayersManager _layersManager;

		/// <summary>
		/// Result of the call in progress. SerializeDocumentState creates it at the start and the
		/// helpers fill it in, so those helpers only work after it has been set.
		/// </summary>
		private SerializedDocumentState _result;

		public HistoryStepSerializer(ILayersManager layersManager, IApplicationInfo applicationInfo)
		{
			_applicationInfo = applicationInfo;
			// Only the layers manager is null-checked here; applicationInfo is handed on to
			// HistoryLayersParser as given.
			_layersManager = layersManager.OrThrowIfNull("layersManager");
		}

		internal SerializedDocumentState SerializeDocumentState(IImageDocument document, string pathToStateFile, bool doComputeHash = false)
		{
			// Image size is set first because CreateSerializedDocumentStateFromParsed reads it
			// back from _result.
			_result = new SerializedDocumentState
			{
				ImageSize = document.ImageStorage.ImageInfo.ImageSize
			};
			ParsedDocumentState parsedDocumentState = CreateParsedDocumentStateFromImageDocument(document);
			// If serialization fails, the returned object still carries ImageSize and the
			// collected file names, but StateNode, CropNode and PathToStateFile are left unset.
			CreateSerializedDocumentStateFromParsed(parsedDocumentState, pathToStateFile, doComputeHash);
			return _result;
		}

		private ParsedDocumentState CreateParsedDocumentStateFromImageDocument(IImageDocument document)
		{
			return new ParsedDocumentState
			{
				ImageOrientation = document.ImageStorage.FlipRotateInfo.GetImageOrientation(),
				CropAdjustment = document.ImageStorage.CropAdjustment,
				CurrentLayerPos = GetCurrentLayerPosition(document),
				PreferredStateCanvasSize = _layersManager.GetPreferredCanvasSize(document),
				Layers = SerializeLayers(document, document.Layers.ToArray())
			};
		}

		/// <summary>
		/// Hidden layers are dropped here, so the serialized list can be shorter than
		/// document.Layers; GetCurrentLayerPosition adjusts the index for that.
		/// </summary>
		private List<HistoryLayerInfo> SerializeLayers(IImageDocument document, IEnumerable<ILayer> layers)
		{
			return (from l in layers
				where !l.IsHidden
				select l into layer
				select SerializeToLayerInfo(document, layer)).ToList();
		}

		private HistoryLayerInfo SerializeToLayerInfo(IImageDocument document, ILayer layer, bool isInitialLayer = false)
		{
			HistoryLayerInfo historyLayerInfo = new HistoryLayerInfo
			{
				TexturePath = SerializeImagePath(document.CacheManager, layer),
				HistoryTextureName = SerializeHistoryTexturePath(layer),
				LayerType = layer.LayerType,
				ID = layer.HistoryId
			};
			// An empty mask Guid comes back as a null string, and Guid.TryParse on null fails and
			// leaves Guid.Empty, so an absent mask is stored as Guid.Empty.
			var (maskState, historyMaskName) = SerializeMask(document, layer);
			Guid.TryParse(maskState, out var maskStateGuid);
			Guid.TryParse(historyMaskName, out var historyMaskNameGuid);
			historyLayerInfo.MaskState = maskStateGuid;
			historyLayerInfo.HistoryMaskName = historyMaskNameGuid;
			historyLayerInfo.Node = SerializeLayer(document, layer);
			historyLayerInfo.IsHidden = layer.IsHidden;
			return historyLayerInfo;
		}

		private void CreateSerializedDocumentStateFromParsed(ParsedDocumentState parsedDocumentState, string pathToStateFile, bool doComputeHash = false)
		{
			try
			{
				var (stateNode, cropNode) = HistoryLayersParser.Serialize(parsedDocumentState, _result.ImageSize, _applicationInfo);
				// The hash covers only the state node, not the crop node.
				if (doComputeHash)
				{
					ComputeNodeHash(stateNode);
				}
				_result.CropNode = cropNode;
				_result.StateNode = stateNode;
				_result.PathToStateFile = pathToStateFile;
			}
			catch (Exception ex)
			{
				// Failures are logged and swallowed, so the caller gets a partial result instead
				// of an exception.
				Log.Warning("Error serializing document history step. File path: " + pathToStateFile + ". System error: " + ex.Message);
			}
		}

		private DictionaryNode SerializeLayer(IImageDocument document, ILayer layer)
		{
			System.Drawing.Size preferredCanvasSize = _layersManager.GetPreferredCanvasSize(document);
			// A layer is written as disabled only when LayerEnabled is NoImageOverwritten; every
			// other value counts as enabled.
			bool enabled = layer.LayerEnabled != Infrastructure.Enums.LayerEnabledEnum.NoImageOverwritten;
			SerializeFiltersGroup serializeFiltersGroup = new SerializeFiltersGroup(document, preferredCanvasSize);
			// Each layer gets a fresh SerializeFiltersGroup, and the texture and mask files it
			// collects are merged into this step's list.
			ArrayNode subLayersStates = serializeFiltersGroup.Serialize(layer.FiltersGroup);
			_result.CachedFilesNames.AddRange(serializeFiltersGroup.CachedFilesNames);
			// PreferredCanvasSize is written as a brace-wrapped pair, so a 1920 by 1080 canvas
			// becomes "{1920, 1080}".
			DictionaryNode dictionaryNode = new DictionaryNode
			{
				{
					"Amount",
					new RealNode(layer.Opacity)
				},
				{
					"BlendModeIdentifier",
					new StringNode(layer.BlendMode.ToString())
				},
				{
					"BlendModeModified",
					new BooleanNode(layer.IsBlendModeChanged)
				},
				{
					"EffectsAmount",
					new RealNode(layer.FiltersAmount)
				},
				{
					"Enabled",
					new BooleanNode(enabled)
				},
				{
					"Hidden",
					new BooleanNode(layer.IsHidden)
				},
				{
					"Identifier",
					new StringNode(layer.State.ToString())
				},
				{
					"MaskEnabled",
					new BooleanNode(true)
				},
				{
					"LayerUUID",
					new StringNode(layer.HistoryId.ToString())
				},
				{
					"Name",
					new StringNode(layer.Name)
				},
				{
					"SubLayersStates",
					subLayersStates
				},
				{
					"TextureScaleMode",
					new IntegerNode(0L)
				},
				{
					"PreferredCanvasSize",
					new StringNode($"{{{preferredCanvasSize.Width}, {preferredCanvasSize.Height}}}")
				}
			};
			if (!string.IsNullOrEmpty(layer.FiltersGroup.Uuid))
			{
				dictionaryNode.Add("PresetUUID", new StringNode(layer.FiltersGroup.Uuid));
			}
			// Brush history is added only when SerializeMaskHistory returns a node, which happens
			// for a non-null, non-empty mask history.
			ArrayNode brushStack = SerializeMaskHelper.SerializeMaskHistory(layer.MaskHistoryInfo);
			if (brushStack != null)
			{
				dictionaryNode.Add("HistoryBrushStack", brushStack);
			}
			// The transform task is waited on through Result, and a null matrix falls back to
			// identity, so a Transform entry is always written.
			global::System.Windows.Media.Matrix matrix = _layersManager.GetTransformMatrix(document, layer.ID, true).Result ?? global::System.Windows.Media.Matrix.Identity;
			// The off-diagonal terms are stored crosswise: key m12 holds M21 and key m21 holds
			// M12.
			DictionaryNode value = new DictionaryNode
			{
				{
					"m11",
					new RealNode(matrix.M11)
				},
				{
					"m12",
					new RealNode(matrix.M21)
				},
				{
					"m21",
					new RealNode(matrix.M12)
				},
				{
					"m22",
					new RealNode(matrix.M22)
				},
				{
					"tX",
					new RealNode(matrix.OffsetX)
				},
				{
					"tY",
					new RealNode(matrix.OffsetY)
				}
			};
			dictionaryNode.Add("Transform", value);
			return dictionaryNode;
		}

		private void ComputeNodeHash(DictionaryNode node)
		{
			_result.StepHash = NodeSerializer.ComputeNodeHash(node);
		}

		private int GetCurrentLayerPosition(IImageDocument document)
		{
			ILayer currentLayer = document.CurrentLayer;
			List<ILayer> layers = document.Layers;
			int position = layers.ToList().IndexOf(currentLayer);
			// This matches the list built by SerializeLayers, which drops hidden layers: with
			// layers [hidden, A, B] and B current, the index 2 becomes 1. Only the first layer is
			// checked.
			if (layers.First().IsHidden)
			{
				position--;
			}
			return position;
		}

		private (string historyMaskState, string historyMaskName) SerializeMask(IImageDocument document, ILayer layer)
		{
			string maskState = ((layer.MaskState != Guid.Empty) ? layer.MaskState.ToString() : null);
			string historyMaskName = ((layer.HistoryMaskName != Guid.Empty) ? layer.HistoryMaskName.ToString() : null);
			// Once the mask is ready for caching, the layer's HistoryMaskName is overwritten with
			// its MaskState, the matching mask file is recorded for this step and the document's
			// mask cache is refreshed.
			if (layer.MaskState != Guid.Empty && layer.MaskHistoryInfo.IsReadyForCaching)
			{
				layer.HistoryMaskName = layer.MaskState;
				historyMaskName = layer.HistoryMaskName.ToString();
				string maskCachedFile = document.CacheManager.GetMaskCachedFile(layer.HistoryMaskName);
				_result.CachedFilesNames.Add(maskCachedFile);
				document.MasksService.MaskCacheUpdate(document, layer.ID);
			}
			return (historyMaskState: maskState, historyMaskName: historyMaskName);
		}

		private string SerializeHistoryTexturePath(ILayer layer)
		{
			// Adjustment layers get neither path. Unmodified textures are covered by
			// SerializeImagePath, so every other layer gets exactly one of the two.
			if (layer.LayerType == Infrastructure.Enums.LayerTypeEnum.AdjustmentsLayer)
			{
				return null;
			}
			if (!layer.IsOriginalTextureModyfied)
			{
				return null;
			}
			string cacheNameImageFile = layer.CacheNameImageFile;
			_result.CachedFilesNames.Add(cacheNameImageFile);
			// Only the file name goes into the history entry; the full path goes into
			// CachedFilesNames.
			return System.IO.Path.GetFileName(cacheNameImageFile);
		}

		private string SerializeImagePath(ICacheManager cacheManager, ILayer layer)
		{
			if (layer.LayerType == Infrastructure.Enums.LayerTypeEnum.AdjustmentsLayer || layer.IsOriginalTextureModyfied)
			{
				return null;
			}
			// The base layer keeps its full cache path, is recorded as OriginalFileName and is not
			// added to CachedFilesNames.
			if (layer.IsBaseLayer)
			{
				_result.OriginalFileName = layer.CacheNameImageFile;
				return layer.CacheNameImageFile;
			}
			_result.CachedFilesNames.Add(layer.CacheNameImageFile);
			return cacheManager.SerializeCacheName(layer.CacheNameImageFile);
		}
	}
}
