/*
 * Produces image previews through the preview loader and keeps them per image guid in a concurrent
 * dictionary of lists. GetPreviewAsync loads on a pool thread and stores the result.
 * GetEqualOrLesserPreviewFromMemoryCacheAsync only reads that store. GetMiplImagePreview loads a
 * thumbnail directly and stores nothing.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using MiplWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Reads previews through the preview loader and keeps them in memory by image guid.
    /// </summary>
    public class PreviewManager : IPreviewManager
    {
        private readonly IPreviewLoader _previewLoader;
        private readonly ConcurrentDictionary<string, List<IImagePreviewDataModel>> _memoryCache =
            new ConcurrentDictionary<string, List<IImagePreviewDataModel>>();

        public PreviewManager(IPreviewLoader previewLoader)
        {
            _previewLoader = previewLoader;
        }

        public Task<IImagePreviewDataModel> GetEqualOrLesserPreviewFromMemoryCacheAsync(IDAMImageModel imageModel, PreviewSizeEnum previewSize)
        {
            if (imageModel == null || !_memoryCache.TryGetValue(imageModel.Guid, out var previews))
            {
                return Task.FromResult<IImagePreviewDataModel>(null);
            }

            // The dictionary guards only its own entries, so each list is locked by every reader
            // and writer.
            lock (previews)
            {
                // Takes the largest cached size not above the requested one whose state hash
                // matches the image's current state; null when none matches.
                var preview = previews
                    .Where(x => x.PreviewSize <= previewSize && x.StateHash == imageModel.CurrentState?.Hash)
                    .OrderByDescending(x => x.PreviewSize)
                    .FirstOrDefault();
                return Task.FromResult(preview);
            }
        }

        public Task<IImagePreviewDataModel> GetPreviewAsync(IDAMImageModel imageModel, PreviewSizeEnum previewSize, CancellationToken token)
        {
            return Task.Run(() =>
            {
                // If the token is cancelled before the task starts, Task.Run cancels the task;
                // once it runs, a cancel seen here returns null instead.
                if (token.IsCancellationRequested)
                {
                    return null;
                }

                // The enum's numeric value is used as both sides of the box the preview must fit.
                var size = (int)previewSize;
                var preview = _previewLoader.GetPreview(imageModel.FilePath, new Size(size, size));
                if (preview == null)
                {
                    return null;
                }

                IImagePreviewDataModel dataModel = new ImagePreviewDataModel(imageModel.Guid, imageModel.CurrentState?.Hash,
                    previewSize, preview, new Size(imageModel.Width, imageModel.Height));
                var previews = _memoryCache.GetOrAdd(imageModel.Guid, _ => new List<IImagePreviewDataModel>());
                lock (previews)
                {
                    // Replaces any preview of this size and drops those of other states, so a list
                    // holds a single state, at most one preview per size.
                    previews.RemoveAll(x => x.PreviewSize == previewSize || x.StateHash != dataModel.StateHash);
                    previews.Add(dataModel);
                }
                return dataModel;
            }, token);
        }

        public IMiplImage GetMiplImagePreview(IDAMImageModel imageModel, PreviewSizeEnum previewSize, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return null;
            }

            var size = (int)previewSize;
            // The token is checked only before the call; a null thumbnail gives null.
            return _previewLoader.GetThumbnail(imageModel.FilePath, imageModel.Guid, new Size(size, size), ImageOpenFlagWrapper.Thumbnail)?.GetData();
        }
    }
}
