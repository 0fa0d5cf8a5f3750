/*
 * Requests previews of one image in ascending size order on a background task and hands each
 * non-null result to the callback. A shared token source lets each new request supersede the
 * previous one. The callback runs on a pool thread, not on the caller's thread.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Services
{
    /// <summary>
    /// Loads ever sharper previews of the selected image after the one already shown, from 900 px
    /// up. A new request cancels the one before.
    /// </summary>
    public class PreviewPredictionService
    {
        private readonly IPreviewManager _previewManager;
        private CancellationTokenSource _cancellationTokenSource;

        public PreviewPredictionService(IPreviewManager previewManager)
        {
            _previewManager = previewManager;
        }

        public void GetPreviewsWithPrediction(IDAMImageModel imageModel, IImagePreviewDataModel currentPreview,
            Action<IImagePreviewDataModel> previewUpdated)
        {
            _cancellationTokenSource?.Cancel();
            var cancellationTokenSource = new CancellationTokenSource();
            _cancellationTokenSource = cancellationTokenSource;

            // The shown preview counts only if it belongs to the image's current state, and then
            // the sizes up to its own are skipped. So a matching 900 px preview leaves only the
            // larger sizes, while a stale one restarts at 900 px.
            var hasCurrent = currentPreview != null && currentPreview.StateHash == imageModel.CurrentState?.Hash;
            var sizes = Enum.GetValues(typeof(PreviewSizeEnum)).Cast<PreviewSizeEnum>()
                .Where(x => x >= PreviewSizeEnum.Size900Px && (!hasCurrent || x > currentPreview.PreviewSize))
                .OrderBy(x => x)
                .ToList();

            Task.Run(async () =>
            {
                foreach (var size in sizes)
                {
                    var preview = await _previewManager.GetPreviewAsync(imageModel, size, cancellationTokenSource.Token);
                    // Checked after the await so that a preview arriving after a newer request is
                    // dropped instead of reaching the callback.
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    if (preview != null)
                    {
                        previewUpdated(preview);
                    }
                }
            }, cancellationTokenSource.Token).ContinueWith(t => Log.Warning(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
