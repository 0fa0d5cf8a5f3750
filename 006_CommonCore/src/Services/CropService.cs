using System;
using System.Drawing;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;

namespace Common.Core.Services
{
    /// <summary>
    /// Class represents service for crop functionality
    /// </summary>
    public class CropService
    {
        private IHistoryService _historyService;
        private CropManager _cropManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="historyService">History service to save image states</param>
        /// <param name="cropManager">Crop manager</param>
        public CropService(IHistoryService historyService, CropManager cropManager)
        {
            _historyService = historyService.OrThrowIfNull(nameof(historyService));
            _cropManager = cropManager.OrThrowIfNull(nameof(cropManager));
        }

        /// <summary>
        /// Crop the image
        /// </summary>
        /// <param name="document">Image document context</param>
        /// <param name="cropAdjustment">Crop adjustment</param>
        public Task CropImage(IImageDocument document, ICropAdjustment cropAdjustment, System.Threading.CancellationToken cancellationToken)
        {
            // The crop task is started first and the history step is added without waiting for it;
            // the task goes back to the caller to await.
            Task res = _cropManager.CropImage(document, cropAdjustment, cancellationToken);

            // We need to save history with every crop (edit)
            _historyService.AddStep("Crop: Apply".Translate(), cancellationToken);

            return res;
        }

        public Task<float> GetAutoHorizonAngleAsync(IImageDocument document)
        {
            return _cropManager.GetAutoHorizonAngleAsync(document);
        }

        /// <summary>
        /// aspectX and aspectY are passed through unchanged to the crop manager.
        /// </summary>
        public async Task<Rectangle> GetAutoCropRectAsync(IImageDocument document, float aspectX, float aspectY)
        {
            return await _cropManager.GetAutoCropRectAsync(document, aspectX, aspectY);
        }

        /// <summary>
        /// Delegates to GetImageWithoutCropAsync, so the name differs from the manager call it
        /// makes.
        /// </summary>
        public Task<ImageVary> GetFitToScreenWithoutCropAsync(IImageDocument document)
        {
            return _cropManager.GetImageWithoutCropAsync(document);
        }
    }
}
