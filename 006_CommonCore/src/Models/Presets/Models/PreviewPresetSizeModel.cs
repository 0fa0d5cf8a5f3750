/*
 * Supplies a fixed 180x120 preview size and centre-crops images to that aspect ratio.
 * GetRenderSettings works out a centred rectangle in the image's current size and passes it, with
 * the flip/rotate info, to the preset settings helper. GetImageCroppedToPreview works out the same
 * kind of rectangle from a wrapper image's size and crops that image's thumbnail bitmap with it.
 * GetHash returns an empty string.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using MiplWrapper;
using System;
using System.Drawing;
using Image = System.Windows.Controls.Image;
using Rectangle = System.Drawing.Rectangle;
using Unity;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using System.Windows.Media.Imaging;
using System.Windows;

namespace Common.Core.Models.Presets.Models
{
    public class PreviewPresetSizeModel : IPreviewPresetSizeModel, IPreviewSettings
    {
        /// <summary>
        /// One target size shared by every instance; the render settings, the crop rectangle and
        /// GetPreviewSize all use it.
        /// </summary>
        private static readonly Size PreviewSize = new Size(180, 120);

        private readonly PresetSettingsHelper _presetSettingsHelper;

        public Size GetPreviewSize()
        {
            return PreviewSize;
        }

        public PreviewPresetSizeModel()
        {
            _presetSettingsHelper = new PresetSettingsHelper();
        }
        public RenderSetting GetRenderSettings(IImageStorage imageStorage)
        {
            Size originalSize = imageStorage.ImageInfo.CurrentImageSize;

            var flipRotateInfo = imageStorage.FlipRotateInfo;

            var processingRectangle = GetProcessingRectangle(originalSize, PreviewSize);

            // The helper gets the same PreviewSize as output size, so the rectangle's aspect ratio
            // matches the output.
            return _presetSettingsHelper.CreateRenderSettingForPreset(flipRotateInfo, processingRectangle, PreviewSize);
        }

        public string GetHash()
        {
            return string.Empty;
        }

        public BitmapSource GetImageCroppedToPreview(IMiplImage miplImage)
        {
            BitmapSource image = null;
            // A null image gives a null result, and no rectangle is computed.
            if (miplImage != null)
            {
                Rectangle rect = GetProcessingRectangle(((IMiplImageData)miplImage).GetSize(), PreviewSize);

                image = GetCropImage(miplImage?.GetThumbnail()?.GetData(), rect);
            }
            return image;
        }

        private BitmapSource GetCropImage(BitmapSource image, Rectangle rect)
        {
            var croppedBmp = new CroppedBitmap(image, new Int32Rect(rect.X, rect.Y, rect.Width, rect.Height));
            // Freezing makes the cropped bitmap read-only, so WPF allows it to be used from
            // threads other than the one that created it.
            if (croppedBmp.CanFreeze) croppedBmp.Freeze();
            return croppedBmp;
        }
        /// <summary>
        /// Finds the largest centred rectangle with the preview's aspect ratio that fits in the
        /// image. Example: a 600x300 image gives ratios 0.3 and 0.4, and the larger one is 0.4. The
        /// size is then 180/0.4 by 120/0.4, which is 450x300, and the offset is ((600-450)/2, 0),
        /// so the rectangle is (75, 0, 450, 300). Taking the larger ratio keeps both sides inside
        /// the image.
        /// </summary>
        private Rectangle GetProcessingRectangle(Size imageSize, Size previewSize)
        {
            var horPreviewRatio = (double)previewSize.Width / imageSize.Width;
            var vertPreviewRatio = (double)previewSize.Height / imageSize.Height;
            var previewRatio = Math.Max(horPreviewRatio, vertPreviewRatio);

            var rectSize = new Size((int)Math.Round(previewSize.Width / previewRatio), (int)Math.Round(previewSize.Height / previewRatio));
            return new Rectangle(new Point((imageSize.Width - rectSize.Width) / 2, (imageSize.Height - rectSize.Height) / 2), rectSize);
        }
    }
}
