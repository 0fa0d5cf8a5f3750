/*
 * Bundles the document's cache, layers, image storage, number generator, flip-rotate, crop and
 * brush services so they travel as one argument.
 */
using Common.Core.Managers;
using Common.Core.Services;

namespace Common.Core.Interfaces.History
{
	public interface IDocumentManagersArgsPack
	{
		ICacheManager CacheManager { get; }
		ILayersManager LayersManager { get; }
		IImageStorage ImageStorage{ get; }
		INumberGeneratorService NumberGeneratorService { get; }
		FlipRotateImageManager FlipRotateImageManager { get; }
		CropManager CropManager { get; }
		IBrushService IBrushService { get; }
	}
}
