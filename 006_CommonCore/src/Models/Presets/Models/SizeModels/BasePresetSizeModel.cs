/*
 * Base for preset size models; it holds the original document and a LayersSettingsHelper and
 * leaves render settings to subclasses. The default preview size is the document's current image
 * size converted back to its size before flip/rotate, using the orientation stored with the image.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Models.Presets.Models.SizeModels
{
    public abstract class BasePresetSizeModel : IPreviewPresetSizeModel
    {
        protected BasePresetSizeModel(IImageDocument originalDocument)
        {
            this.OriginalDocument = originalDocument;
            this.SettingsHelper = new LayersSettingsHelper();
        }

        #region IPreviewPresetSizeModel

        public virtual IntSize GetPreviewSize()
        {
            // The size is read from the document passed to the constructor, not from any storage
            // given to GetRenderSettings.
            var orientedSize = this.OriginalDocument.ImageStorage.ImageInfo.CurrentImageSize;
            var orientation = this.OriginalDocument.ImageStorage.FlipRotateInfo.GetImageOrientation();
            var previewSize = FlipRotateHelper.GetSizeBeforeFlipRotate(orientedSize, orientation);
            return previewSize;
        }

        #endregion

        #region IPreviewSettings

        public abstract RenderSetting GetRenderSettings(IImageStorage imageStorage);

        #endregion

        protected LayersSettingsHelper SettingsHelper { get; }

        protected IImageDocument OriginalDocument { get; }
    }
}
