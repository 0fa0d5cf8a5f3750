/*
 * Declares async low- and high-resolution preview image generation, each cancellable through a
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.Interfaces
{
    public interface IPreviewItem
    {
        Task<IImage> GenerateLowResPreviewAsync(CancellationToken token);
        Task<IImage> GenerateHighResPreviewAsync(CancellationToken token);
    }
}
