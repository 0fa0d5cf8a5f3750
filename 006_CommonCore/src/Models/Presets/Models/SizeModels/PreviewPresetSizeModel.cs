/*
 * Renders presets at a fixed 180x120 preview size. It cuts a centred rectangle with the preview's
 * aspect ratio out of the current image and passes it, with the flip/rotate info, to
 * PresetSettingsHelper. GetPreviewSize always returns the fixed size and ignores any image.
 */
using System;
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Models.Presets.Models.SizeModels
{
    public class PreviewPresetSizeModel : IPreviewPresetSizeModel
    {
        private readonly PresetSettingsHelper _presetSettingsHelper;

        #region Public Methods

        public IntSize GetPreviewSize() => PreviewSize;
        #endregion

        #region Constructors

        public PreviewPresetSizeModel()
        {
            this._presetSettingsHelper = new PresetSettingsHelper();
        }

        #endregion

        #region IPreviewSettings

        public RenderSetting GetRenderSettings(IImageStorage imageStorage)
        {
            var imageSize = imageStorage.ImageInfo.CurrentImageSize;
            var flipRotateInfo = imageStorage.FlipRotateInfo;
            // The rectangle is computed against the current image size, the size after
            // flip/rotate.
            var processingRectangle = this.GetProcessingRectangle(imageSize, PreviewSize);
            var renderSetting = this._presetSettingsHelper.CreateRenderSettingForPreset(flipRotateInfo, processingRectangle, PreviewSize);
            return renderSetting;
        }

        #endregion

        #region Helper Methods

        private IntRect GetProcessingRectangle(IntSize imageSize, IntSize previewSize)
        {
            // Using the larger scale factor keeps the rectangle inside the image. For a 4000x2000
            // image, kWidth is 0.045 and kHeight is 0.06, so k is 0.06 and the rectangle is
            // 3000x2000 at (500, 0).
            var kWidth = (double)previewSize.Width / imageSize.Width;
            var kHeight = (double)previewSize.Height / imageSize.Height;
            var k = Math.Max(kWidth, kHeight);
            var processingRectSize = new IntSize((int)Math.Round(previewSize.Width / k), (int)Math.Round(previewSize.Height / k));
            // Integer halving centres the rectangle; an odd leftover puts the extra pixel on the
            // right or bottom.
            var processingRect = new IntRect(new IntPoint((imageSize.Width - processingRectSize.Width) / 2, (imageSize.Height - processingRectSize.Height) / 2),
                processingRectSize);

            return processingRect;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Shared by every instance; both the crop aspect ratio and the output size come from it.
        /// </summary>
        private static readonly IntSize PreviewSize = new (180, 120);

        #endregion
    }
}
