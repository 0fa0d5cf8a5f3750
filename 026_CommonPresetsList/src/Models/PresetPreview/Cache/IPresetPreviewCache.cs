/*
 * Contract for a preset preview cache that returns previews at low or high resolution and can drop
 * everything it holds.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.PresetPreview.Cache
{
	public interface IPresetPreviewCache
	{
		Task<IImage> GetOrCreateLowResAsync(IFiltersGroupDTO preset, CancellationToken token);
		Task<IImage> GetOrCreateHighResAsync(IFiltersGroupDTO preset, CancellationToken token);
		void ClearCache();
	}
}
