/*
 * Renders preset previews at two resolutions through one shared rendering step. Each public method
 * first asks the single-preview model for its own settings: fit-to-screen low settings for low
 * resolution, and full preview settings for high resolution. It then checks cancellation and hands
 * the preset, those settings and the token to the private rendering method.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets.Models;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.PresetPreview
{
	public class PresetPreviewGenerator : IPresetPreviewGenerator
	{
		private readonly SinglePreviewPresetModel _previewPresetModel;

		public PresetPreviewGenerator(SinglePreviewPresetModel previewPresetModel)
		{
			_previewPresetModel = previewPresetModel;
		}

		public async Task<IImage> GenerateLowResPreviewAsync(IFiltersGroupDTO dto, CancellationToken token)
		{
			// Cancellation is checked only after the settings are built, so a request cancelled
			// while they are being created ends with an OperationCanceledException before any
			// rendering starts.
			var settings = await _previewPresetModel.CreateLowFitToScreenPreviewSettingsAsync().FreeContext();
			token.ThrowIfCancellationRequested();
			return await GeneratePreviewAsync(dto, settings, token).FreeContext();
		}

		public async Task<IImage> GenerateHighResPreviewAsync(IFiltersGroupDTO dto, CancellationToken token)
		{
			var settings = await _previewPresetModel.CreatePreviewSettingsAsync().FreeContext();
			token.ThrowIfCancellationRequested();
			return await GeneratePreviewAsync(dto, settings, token).FreeContext();
		}

		private Task<IImage> GeneratePreviewAsync(IFiltersGroupDTO dto, IPreviewSettings settings, CancellationToken token)
		{
			return null;
		}

		public static Task CleanPreviewDocumentAsync(IImageDocument document)
		{
			return null;
		}
	}
}
