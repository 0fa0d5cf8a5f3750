/*
 * Caches low-resolution preset previews and zooms each one to the document's current view when it
 * is returned. Only the unzoomed render is stored, under the base document key, so a stored
 * preview can be reused across view changes. The zoom step runs on every call, whether the image
 * came from the cache or was freshly rendered.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Document;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.PresetPreview.Cache
{
	internal class LowResPreviewCache : BasePreviewCache
	{
		private readonly IDocumentStateReporter _documentStateReporter;
		private readonly IPresetPreviewGenerator _presetPreviewGenerator;

		public LowResPreviewCache(IDocumentStateReporter documentStateReporter, IPresetPreviewGenerator presetPreviewGenerator)
			: base(documentStateReporter)
		{
			_documentStateReporter = documentStateReporter;
			_presetPreviewGenerator = presetPreviewGenerator;
		}

		/// <summary>
		/// Null is returned when no preview could be produced. It is also returned when the
		/// document or its image state is missing at zoom time, even if a cached preview exists.
		/// </summary>
		public override async Task<IImage> GetOrCreateAsync(IFiltersGroupDTO preset, CancellationToken token)
		{
			var image = await base.GetOrCreateAsync(preset, token).FreeContext();
			if (image != null)
			{
				return await ZoomImageAsync(image, token).FreeContext();
			}

			return null;
		}

		protected override Task<IImage> GeneratePreviewAsync(IFiltersGroupDTO preset, CancellationToken token)
		{
			return _presetPreviewGenerator.GenerateLowResPreviewAsync(preset, token);
		}

		/// <summary>
		/// Fetches the document again instead of reusing the base lookup's result, so zooming uses
		/// the view state current at this moment.
		/// </summary>
		private async Task<IImage> ZoomImageAsync(IImage image, CancellationToken token)
		{
			var document = await _documentStateReporter.GetDocumentAsync().FreeContext();
			var scrollState = document?.ImageStorage?.ImageState;
			if (scrollState != null)
			{
				return await image.ZoomAsync(scrollState, token).FreeContext();
			}

			return null;
		}
	}
}
