/*
 * Contract for rendering a preview image of a preset, either at low resolution or at high
 * resolution.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.PresetPreview
{
	public interface IPresetPreviewGenerator
	{
		Task<IImage> GenerateLowResPreviewAsync(IFiltersGroupDTO preset, CancellationToken token);
		Task<IImage> GenerateHighResPreviewAsync(IFiltersGroupDTO dto, CancellationToken token);
	}
}
