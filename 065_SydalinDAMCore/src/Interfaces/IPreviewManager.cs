using System.Threading;
using System.Threading.Tasks;
using MiplWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Makes the previews of catalog images and keeps them in memory.
    /// </summary>
    public interface IPreviewManager
    {
        /// <summary>
        /// The largest cached preview of the image's current state no larger than the size asked
        /// for, or null.
        /// </summary>
        Task<IImagePreviewDataModel> GetEqualOrLesserPreviewFromMemoryCacheAsync(IDAMImageModel imageModel, PreviewSizeEnum previewSize);

        /// <summary>
        /// Makes a preview of the size asked for and caches it; null when it cannot be made or the
        /// token is cancelled.
        /// </summary>
        Task<IImagePreviewDataModel> GetPreviewAsync(IDAMImageModel imageModel, PreviewSizeEnum previewSize, CancellationToken token);

        IMiplImage GetMiplImagePreview(IDAMImageModel imageModel, PreviewSizeEnum previewSize, CancellationToken token);
    }
}
