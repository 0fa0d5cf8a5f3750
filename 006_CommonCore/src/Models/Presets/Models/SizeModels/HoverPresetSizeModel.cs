/*
 * Builds low-resolution render settings for hover previews; the storage argument is ignored and
 * the original document's image state is used instead.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Models.Presets.Models.SizeModels
{
    public class HoverPresetSizeModel : BasePresetSizeModel
    {
        public HoverPresetSizeModel(IImageDocument originalDocument)
            : base(originalDocument)
        {
        }

        #region Overrides

        public override RenderSetting GetRenderSettings(IImageStorage imageStorage)
        {
            var setting = this.SettingsHelper.CreateRenderSettingForLow(this.OriginalDocument.ImageStorage.ImageState);
            return setting;
        }

        #endregion
    }
}
