/*
 * Builds low-resolution fit-to-screen render settings from the image state of the storage passed
 * in, so any document's storage can be used.
 */
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Models.Presets.Models.SizeModels
{
    public class FitToScreenPresetSizeModel : BasePresetSizeModel
    {
        public FitToScreenPresetSizeModel(IImageDocument originalDocument)
            : base(originalDocument)
        {
        }

        #region Overrides

        public override RenderSetting GetRenderSettings(IImageStorage imageStorage)
        {
            var imageState = imageStorage.ImageState;
            // CancellationToken.None means this build cannot be cancelled; the flag is passed as
            // true.
            var setting = this.SettingsHelper.CreateRenderSettingForLowFitToScreenPreview(imageState, true, CancellationToken.None);
            return setting;
        }

        #endregion
    }
}
