/*
 * Stores a cached preview image together with the document key it was rendered under.
 */
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.PresetPreview.Cache
{
	internal readonly struct PresetPreviewCachedData
	{
		public IImage Image { get; }
		public string DocumentKey { get; }

		public PresetPreviewCachedData(IImage image, string documentKey)
		{
			Image = image;
			DocumentKey = documentKey;
		}
	}
}
