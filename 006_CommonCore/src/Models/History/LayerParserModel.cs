/*
 * Rebuilds an image document's layers from saved history data, making every layer change through
 * the injected layers manager. AddLayer inserts an adjustment layer or a textured image layer
 * after a given layer. SetLayerValues then applies the keys of a plist layer dictionary to that
 * layer. GetActiveLayer and CheckLayerPos map history positions onto the document's layer list.
 * DeleteWasteLayers removes layers that match no history entry.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.DataModels.Parameters;
using Common.Core.Exceptions;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;
using Unity;
#endregion


namespace Common.Core.Models.History
{
	internal class LayerParserModel
	{
		#region Fields

		private readonly ICommonLayersManager _layersManager;
		/// <summary>
		/// Passed unchanged as PreferredCanvasSize in every transform request that SetLayerValues
		/// builds.
		/// </summary>
		private readonly System.Drawing.Size _preferredStateCanvasSize;

		#endregion


		public LayerParserModel(ICommonLayersManager layersManager, System.Drawing.Size preferredStateCanvasSize)
		{
			_layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
			_preferredStateCanvasSize = preferredStateCanvasSize;
		}


		#region Methods

		/// <summary>
		/// Добавление копии слоя в документ после установки его свойств
		/// </summary>
		public DocumentErrorsEnum AddLayer<T>(T document, IDeserializeSpecific<T> deserializeSpecific, 
			HistoryLayerInfo historyLayer, uint layerPreviousID, CancellationToken cancellationToken) 
			where T : IImageDocument
		{
			// An empty document is reported as an error before any lookup or load, because the new
			// layer is placed after an existing layer ID.
			if (document.Layers.Count == 0)
			{
				return DocumentErrorsEnum.DocumentIsEmpty;
			}

			ILayer layer;
			if (historyLayer.LayerType == LayerTypeEnum.AdjustmentLayer)
			{
				// Adjustment layers need no texture; the history ID is assigned afterwards, and a
				// null result skips that step.
				layer = _layersManager.AddAdjustmentLayerAfterLayer(document, layerPreviousID, cancellationToken);

				((Layer)layer)?.SetHistoryId(historyLayer.ID);
			}
			else
			{
				// The texture is first looked up in the cache by TexturePath. If TexturePath is
				// empty or the key resolves to nothing, the resource path built from
				// HistoryTextureName is used instead.
				var imageFile = string.Empty;
				if (!string.IsNullOrEmpty(historyLayer.TexturePath))
				{
					imageFile = document.CacheManager.GetPathFileByKey(historyLayer.TexturePath);
				}

				if (string.IsNullOrEmpty(imageFile))
				{
					imageFile = document.CacheManager.GetFullPathToResource(historyLayer.HistoryTextureName);
				}

				// When the Raw module permission is off, a raw-extension texture stops the restore
				// with FailedValidateRaw and no layer is added.
				if (!ValidateRaw(imageFile))
				{
					return DocumentErrorsEnum.FailedValidateRaw;
				}

				// A failed image load throws rather than returning an error code, and the
				// exception carries both texture names for diagnosis.
				var image = LoadImage(document, deserializeSpecific, imageFile, cancellationToken);
				if (image is null)
				{
					throw CreateException(imageFile, historyLayer.TexturePath, historyLayer.HistoryTextureName);
				}

				// The file name becomes the layer name and the full path its source; the history
				// ID is passed on so later matching by HistoryId works.
				layer = _layersManager.AddImageLayerAfterLayer(document, 
					new AddImageLayerParameters(image, Path.GetFileName(imageFile), imageFile, layerPreviousID, historyLayer.ID), cancellationToken);

				// A non-empty HistoryTextureName means the texture came from a history resource,
				// so the layer's original texture is flagged as modified.
				if (!string.IsNullOrEmpty(historyLayer.HistoryTextureName))
				{
					((Layer)layer).SetLayerOriginalTextureModyfied();
				}
			}

			return DocumentErrorsEnum.NoError;
		}

		public bool SetLayerMask<T>(T document, IMaskInfo layerInfo, ILayout layer, CancellationToken cancellationToken)
			where T : IImageDocument
		{
			return _layersManager.SetMaskFromSource(document, layerInfo, layer, cancellationToken);
		}

		/// <summary>
		/// Удаление лишних слоев, который удалили в ходе текущей сессии
		/// </summary>
		public void DeleteWasteLayers<T>(T document, List<HistoryLayerInfo> historyLayers) where T : IImageDocument
		{
			// A snapshot is iterated so that removals made through the manager do not shift the
			// indexes being walked.
			var layers = document.Layers.ToList();
			// The base layer is never removed, and neither is a hidden first layer: with layers
			// [hidden, base, A, B] the scan starts at index 2, and with [base, A] it starts at 1.
			var layersCount = layers.Count > 0 && layers[0].IsHidden ? 2 : 1;
			for (var i = layersCount; i < layers.Count; i++)
			{			
				// A layer is kept when any history entry matches either its State or its
				// HistoryId; only layers matching neither are removed.
				if (historyLayers.FirstOrDefault(x => x.State == layers[i].State || x.ID == layers[i].HistoryId) == null)
				{
					DeleteLayer(document, layers[i]);
				}
			}
		}


		/// <summary>
		/// Получение слоя по позиции в истории
		/// </summary>
		public ILayer GetActiveLayer<T>(T document, int layerPos) where T : IImageDocument
		{
			ILayer layer = null;
			var currentLayer = layerPos;
			// A null document or an empty layer list yields null.
			var layerList = document?.Layers.ToList();
			if (layerList != null && layerList.Any())
			{
				// A hidden first layer is not counted in history positions, so the index shifts by
				// one. For example, layerPos 1 becomes index 2.
				if (layerList.First().IsHidden)
				{
					currentLayer++;
				}

				// Out-of-range positions fall back to the topmost layer. For example, shifted
				// index 2 with only two layers returns the last one.
				layer = layerList.Last();
				if (currentLayer >= 0 && currentLayer < layerList.Count)
				{
					layer = layerList[currentLayer];
				}
			}
			return layer;
		}

		/// <summary>
		/// Проверка и перемещение слоя в правильную позицию
		/// </summary>
		public void CheckLayerPos<T>(T document, ILayer currentLayer, int layerHistoryPos) where T : IImageDocument
		{
			var layers = document.Layers.ToList();
			// Unlike GetActiveLayer, the history position is used without the hidden-layer shift.
			// A negative or too-large position leaves the order unchanged; otherwise the layer is
			// moved to where the layer now at that index sits.
			if (layers.IndexOf(currentLayer) != layerHistoryPos && layerHistoryPos < layers.Count && layerHistoryPos >= 0)
			{
				_layersManager.MoveLayer(document, currentLayer.ID, layers[layerHistoryPos].ID);
			}
		}


		/// <summary>
		/// Устанавливает значения для слоя
		/// </summary>
		public void SetLayerValues<T>(T document, DictionaryNode layerNode, Layer layer, bool isFirstLayer) 
			where T : IImageDocument
		{
			// Keys are applied in dictionary order, and unknown keys are ignored; most setters run
			// only when the stored value differs from the layer's current one.
			foreach (var element in layerNode)
			{
				switch (element.Key)
				{
					case "Name":
						var layerName = ((PNode<string>)(element.Value as StringNode)).Value;
						// The first layer keeps its own name even when the history name differs.
						if (layerName != layer.Name && !isFirstLayer)
						{
							_layersManager.SetLayerName(document, layer.ID, layerName);
						}
						break;
					case "Enabled":
						var enabled = ((PNode<bool>)(element.Value as BooleanNode)).Value;
						// Net effect: a true value always leaves the layer Normal and a false
						// value always leaves it Disabled. With true, the layer is set to Normal
						// and the following check then passes; with false, any state other than
						// Disabled fails the check and is replaced.
						if (enabled)
						{
							if (layer.LayerEnabled != LayerEnabledEnum.Normal)
							{
								layer.LayerEnabled = LayerEnabledEnum.Normal;
							}
						}
						if (((enabled && layer.LayerEnabled != LayerEnabledEnum.Disabled) || (!enabled && layer.LayerEnabled == LayerEnabledEnum.Disabled)) == false)
						{
							layer.LayerEnabled = LayerEnabledEnum.Disabled;
						}
						break;
					case "Hidden":
						if (((PNode<bool>)(element.Value as BooleanNode)).Value == layer.IsHidden)
						{
							break;
						}
						break;
					case "EffectsAmount":
						// EffectsAmount maps to the filters amount, while Amount below maps to
						// opacity.
						var filtersAmount = ((PNode<double>)(element.Value as RealNode)).Value;
						if (filtersAmount != layer.FiltersAmount)
						{
							_layersManager.SetFiltersAmount(document, layer.ID, filtersAmount);
						}
						break;
					case "Amount":
						var layerAmount = ((PNode<double>)(element.Value as RealNode)).Value;
						if (layerAmount != layer.Opacity)
						{
							_layersManager.SetLayerOpacity(document, layer.ID, layerAmount);
						}
						break;
					case "BlendModeIdentifier":
						// A blend mode name that fails to parse leaves the current blend mode as
						// it is.
						var blendModeState = MiplBlendMode.TryParse(((PNode<string>)(element.Value as StringNode)).Value);
						if (blendModeState.HasValue && blendModeState != layer.BlendMode)
						{
							_layersManager.SetLayerBlendMode(document, layer.ID, blendModeState.Value);
						}
						break;
					case "BlendModeModified":
						var blendModeModified = ((PNode<bool>)(element.Value as BooleanNode)).Value;
						if (blendModeModified != layer.IsBlendModeChanged)
						{
							layer.IsBlendModeChanged = blendModeModified;
						}
						break;
					case "Transform":
						var transformDictionary = element.Value as DictionaryNode;
						// Starting from identity means any missing key keeps its identity value.
						// Note that key m12 is written to M21 and m21 to M12, so the stored
						// off-diagonal terms land swapped relative to their key names.
						var transform = Matrix.Identity;
						foreach (var transformElement in transformDictionary)
						{
							switch (transformElement.Key)
							{
								case "m11":
									transform.M11 = ((PNode<double>)(transformElement.Value as RealNode)).Value;
									break;
								case "m12":
									transform.M21 = ((PNode<double>)(transformElement.Value as RealNode)).Value;
									break;
								case "m21":
									transform.M12 = ((PNode<double>)(transformElement.Value as RealNode)).Value;
									break;
								case "m22":
									transform.M22 = ((PNode<double>)(transformElement.Value as RealNode)).Value;
									break;
								case "tX":
									transform.OffsetX = ((PNode<double>)(transformElement.Value as RealNode)).Value;
									break;
								case "tY":
									transform.OffsetY = ((PNode<double>)(transformElement.Value as RealNode)).Value;
									break;
							}
						}

						// TransformFromDoc and IsOriginalLayer tell the manager that this matrix
						// is restored document state for either the first or an added layer.
						var setTransformParameters = new SetTransformMatrixParameters
						{
							LayerID = layer.ID,
							Matrix = transform,
							IsOriginalLayer = isFirstLayer,
							TransformFromDoc = true,
							PreferredCanvasSize = _preferredStateCanvasSize
						};

						_layersManager.SetTransformMatrixFromDocument(document, setTransformParameters);
						break;

					case "LayerUUID":
						// LayerUUID and Identifier set the HistoryId and State that
						// DeleteWasteLayers matches on; a missing or malformed GUID is skipped.
						if (Guid.TryParse(((PNode<string>)(element.Value as StringNode))?.Value, out var layerGuid))
						{
							layer.SetHistoryId(layerGuid);
						}

						break;
					case "Identifier":
						if(Guid.TryParse(((PNode<string>)(element.Value as StringNode))?.Value, out var layerState))
						{
							layer.SetStateFromHistory(layerState);
						}
						break;
				}
			}
		}

		private void SetLayerIsPresetChange(ILayer layer, bool isPresetChanged)
		{
			((Layer)layer).IsPresetChanged = isPresetChanged;
		}

		private void SetLayerIsWorkspaceChanged(ILayer layer, bool isWorkspaceChanged)
		{
			((Layer)layer).IsWorkspaceChanged = isWorkspaceChanged;
		}

		private void SetLayerWorkspaceIdentifier(ILayer layer, string workspaceIdentifier)
		{
			((Layer)layer).SetWorkspaceId(workspaceIdentifier);
		}

		/// <summary>
		/// Удаление текущего слоя
		/// </summary>
		private void DeleteLayer<T>(T document, ILayer currentLayer) where T : IImageDocument
		{
			_layersManager.RemoveLayer(document, currentLayer.ID);
		}

		/// <summary>
		/// Загрузка изображения слоя
		/// </summary>
		private IMiplImage LoadImage<T>(T document, IDeserializeSpecific<T> deserializeSpecific,
			string fileName, CancellationToken cancellationToken)
			where T : IImageDocument
		{
			// Compressed pixel data from the cache takes priority over decoding the file; the
			// image is then built with services resolved from the application container.
			var compressData = document.CacheManager.GetCompressData(fileName, cancellationToken);
			if (compressData is null)
			{
				return deserializeSpecific.LoadImage(fileName, cancellationToken);
			}

			return new MiplImage(ApplicationEnvironment.IOContainer.Instance.Resolve<IResultFactory>(),
				ApplicationEnvironment.IOContainer.Instance.Resolve<IConvertImageHelper>(), compressData);
		}

		private bool ValidateRaw(string pathToFile)
		{
			// The extension is lowercased before the raw check. When the Raw permission is
			// enabled, every file passes.
			var exrension = Path.GetExtension(pathToFile);
			if (!ApplicationHelper.IsEnabled(PermissionEnum.ModuleRaw))
			{
				if (ImageFileTypes.IsRawExtension(exrension?.ToLower()))
				{
					return false;
				}
			}

			return true;
		}

		private LoadImageException CreateException(string fileName, string texturePath, string historyTextureName) =>
			new LoadImageException(fileName, $"TexturePath = {texturePath}, HistoryTextureName = {historyTextureName}");

		#endregion
	}
}
