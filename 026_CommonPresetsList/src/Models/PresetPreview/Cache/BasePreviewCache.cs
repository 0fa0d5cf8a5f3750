/*
 * Caches one generated preview image per preset and reuses it only while the document's state is
 * unchanged. Each lookup first builds a key string from the current document, such as its layer,
 * flip/rotate and crop state. A stored preview is returned only when its saved key matches that
 * string. Otherwise the derived class renders a new preview, which replaces the entry. Subclasses
 * choose how previews are rendered and may add more state to the key.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Document;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Images;
using Common.ImageProcessing.Primitives;

namespace Common.PresetsList.Models.PresetPreview.Cache
{
	internal abstract class BasePreviewCache
	{
		private readonly IDocumentStateReporter _documentStateReporter;
		/// <summary>
		/// Holds at most one entry per preset, as judged by the preset type's own equality; a
		/// concurrent dictionary lets lookups and stores overlap across async calls.
		/// </summary>
		private readonly IDictionary<IFiltersGroupDTO, PresetPreviewCachedData> _cache = new ConcurrentDictionary<IFiltersGroupDTO, PresetPreviewCachedData>();

		protected BasePreviewCache(IDocumentStateReporter documentStateReporter)
		{
			_documentStateReporter = documentStateReporter;
		}

		/// <summary>
		/// A stale entry is not removed here; it is simply overwritten once the new preview is
		/// stored. A null result from the generator is returned but never cached, so the next call
		/// for that preset renders again.
		/// </summary>
		public virtual async Task<IImage> GetOrCreateAsync(IFiltersGroupDTO preset, CancellationToken token)
		{
			var document = await _documentStateReporter.GetDocumentAsync().FreeContext();
			var documentKey = GetKeyFromDocument(document);
			if (!TryGetFromCache(preset, documentKey, out var image))
			{
				image = await GeneratePreviewAsync(preset, token).FreeContext();
				if (image != null)
				{
					AddToCache(preset, new PresetPreviewCachedData(image, documentKey));
				}
			}

			return image;
		}

		protected abstract Task<IImage> GeneratePreviewAsync(IFiltersGroupDTO filtersGroupDTO, CancellationToken token);

		public void ClearCache() => _cache.Clear();

		/// <summary>
		/// Any change to the document, current layer, flip/rotate state, crop or base-layer tile
		/// state produces a different key and so forces a re-render. A null crop adjustment yields
		/// empty crop fields rather than an exception.
		/// </summary>
		protected virtual string GetKeyFromDocument(IImageDocument document)
		{
			var layerName = document.CurrentLayer.Name;
			var layerId = document.CurrentLayer.ID;
			var flipRotateInfo = document.ImageStorage.FlipRotateInfo;
			var cropAdjustment = document.ImageStorage.CropAdjustment;
			var tiledImageDataState = document.BaseLayer.TiledImageDataState;

			var documentInfo = $"{document.Guid}-" +
			                   $"{layerName}-" +
			                   $"{layerId}-" +
			                   $"{flipRotateInfo.State}-" +
			                   $"{cropAdjustment?.CropCenter}-" +
			                   $"{cropAdjustment?.CropAngle}-" +
			                   $"{cropAdjustment?.CropLocation}-" +
			                   $"{cropAdjustment?.CropSize}" +
			                   $"{tiledImageDataState}";

			return documentInfo.ToUpperInvariant();
		}

		private void AddToCache(IFiltersGroupDTO preset, PresetPreviewCachedData previewData)
		{
			// The indexer replaces any earlier entry, so a preset keeps only the preview for the
			// most recent document key.
			_cache[preset] = previewData;
		}

		private bool TryGetFromCache(IFiltersGroupDTO preset, string documentKey, out IImage image)
		{
			image = null;
			// Both conditions must hold: an entry that exists but was made for another document
			// state counts as a miss.
			if (_cache.TryGetValue(preset, out var cachedPreview) && IsEquals(documentKey, cachedPreview))
			{
				image = cachedPreview.Image;
				return true;
			}

			return false;
		}

		private static bool IsEquals(string documentKey, PresetPreviewCachedData cachedPreview) =>
			cachedPreview.DocumentKey.Equals(documentKey, StringComparison.InvariantCulture);
	}
}
