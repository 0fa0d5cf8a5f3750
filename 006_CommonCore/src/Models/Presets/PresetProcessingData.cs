/*
 * Builds preset preview bitmaps for the current Document. The operation overload unwraps the
 * update data and calls the DTO overload. It then hands the result, or null after cancellation or
 * an error, to the operation, and clears IsProcessing. The document and both cancellation tokens
 * are checked before rendering and again after it, so no result is produced for a cancelled
 * operation or a document left without storage or a current layer.
 */
using System;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Models.Presets
{
	internal class PresetProcessingData
	{
		public IImageDocument Document { get; set; }
		public bool IsProcessing { get; set; }

		private readonly ICommonLayersManager _layersManager;

		public PresetProcessingData(ICommonLayersManager layersManager)
		{
			_layersManager = layersManager;
		}

		public async Task<PresetUpdateResult> GetPreviewAsync(IPresetProcessingModel model, PresetUpdateOperation presetOperation)
		{
			PresetUpdateResult updateResult = null;
			
			try
			{
				PresetUpdateDTO presetData = presetOperation.UpdateData;
				updateResult = await GetPreviewAsync(model, presetData);
			}
			catch (OperationCanceledException)
			{
			}
			catch
			{
				Log.Error("Error PresetProcessingData.GetPreviewAsync()");
			}

			// Reached on success, cancellation and error alike, so the operation always receives a
			// result, possibly null.
			presetOperation.SetResult(updateResult);
			
			IsProcessing = false;
			
			return updateResult;
		}

		public async Task<PresetUpdateResult> GetPreviewAsync(IPresetProcessingModel model, PresetUpdateDTO presetData)
		{
			PresetUpdateResult updateResult = null;
			// Captured once so that the same document instance is checked before and after the
			// await.
			IImageDocument document = Document;
			
			if (!IsNeedCancelOperation(document, presetData))
			{
				var token = presetData.CancellationToken.Token;
				var bitmap = await model
					.GetPreviewImage(document, _layersManager, presetData.Preset, presetData.Settings, token)
					.GetData().ConfigureAwait(false);

				if (bitmap != null)
				{
					// Rechecked after the await, because cancellation may have been requested
					// while rendering.
					if (!IsNeedCancelOperation(document, presetData))
					{
						updateResult = new PresetUpdateResult(token, bitmap);
					}
				}
			}
			return updateResult;
		}

		/// <summary>
		/// True when there is nothing to render into or when either the document's or the preset's
		/// token is cancelled.
		/// </summary>
		private static bool IsNeedCancelOperation(IImageDocument document, PresetUpdateDTO presetData)
		{
			if (document == null ||
				document.CancellationToken.IsCancellationRequested ||
				presetData.CancellationToken.IsCancellationRequested ||
				document?.ImageStorage == null ||
				document?.CurrentLayer == null)
			{
				return true;
			}

			return false;
		}
	}
}
