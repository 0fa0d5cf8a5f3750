/*
 * Caches full-resolution preset previews, rendering them through the preview generator's
 * high-resolution path. The base document key is extended with the processing region from the
 * document's render settings. A preview made for one visible region is therefore not reused after
 * the region changes, even when the rest of the document is unchanged.
 */
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Document;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Images;
using Common.ImageProcessing.Primitives;

namespace Common.PresetsList.Models.PresetPreview.Cache
{
	internal class HighResPreviewCache : BasePreviewCache
	{
		private readonly IPresetPreviewGenerator _presetPreviewGenerator;
		private readonly LayersSettingsHelper _settingsHelper;

		public HighResPreviewCache(IDocumentStateReporter documentStateReporter, IPresetPreviewGenerator presetPreviewGenerator)
			: base(documentStateReporter)
		{
			_presetPreviewGenerator = presetPreviewGenerator;
			_settingsHelper = new LayersSettingsHelper();
		}

		protected override async Task<IImage> GeneratePreviewAsync(IFiltersGroupDTO filtersGroupDTO, CancellationToken token)
		{
			return await _presetPreviewGenerator.GenerateHighResPreviewAsync(filtersGroupDTO, token).FreeContext();
		}

		/// <summary>
		/// Example: a base key "K" with a 640x480 region at (0, 0) becomes "K-640:480:0:0:".
		/// </summary>
		protected override string GetKeyFromDocument(IImageDocument document)
		{
			// The processing region is taken from the render settings that the helper builds for
			// the low setting from the storage's image state.
			var roiString = GetProcessingROIString(GetRenderSettings(document.ImageStorage).ImageProcessorSettings.ProcessingROI);
			return base.GetKeyFromDocument(document) + "-" + roiString;
		}

		private RenderSetting GetRenderSettings(IImageStorage imageStorage)
		{
			return _settingsHelper.CreateRenderSettingForLow(imageStorage.ImageState);
		}

		/// <summary>
		/// Writes width, height, X and Y, each followed by a colon, so the string ends with a
		/// trailing colon.
		/// </summary>
		private static string GetProcessingROIString(IntRect processingRoi)
		{
			var sb = new StringBuilder();
			sb.Append($"{processingRoi.Width}:");
			sb.Append($"{processingRoi.Height}:");
			sb.Append($"{processingRoi.X}:");
			sb.Append($"{processingRoi.Y}:");
			return sb.ToString();
		}
	}
}
