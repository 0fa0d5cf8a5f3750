/*
 * Describes the preview of one document, which is held from construction. Render settings come
 * from the low-resolution settings for the document's current image state. The preview size is the
 * document's current size, mapped back through its flip/rotate orientation. GetHash joins the
 * state that identifies the preview into one key string.
 */
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System;
using System.Drawing;
using Unity;
using Unity.Resolution;

namespace Common.Core.Models.Presets.Models
{
    public class SinglePresetSizeModel: IPreviewPresetSizeModel, IPreviewSettings
    {
        private readonly LayersSettingsHelper _settingsHelper;
        private readonly IImageDocument _original;

        public SinglePresetSizeModel(IImageDocument original)
        {
            _original = original;
            _settingsHelper = new LayersSettingsHelper();
        }

        /// <summary>
        /// Settings are built from the document's own image state, not from the storage passed in.
        /// </summary>
        public RenderSetting GetRenderSettings(IImageStorage imageStorage) 
            => _settingsHelper.CreateRenderSettingForLow(_original.ImageStorage.ImageState);

        /// <summary>
        /// Joins the guid, processing ROI, layer name and ID, flip/rotate state and crop centre,
        /// angle, location and size with '-'. When there is no crop adjustment, the crop fields
        /// render as empty text. The ROI is taken from freshly built render settings on each call.
        /// </summary>
        public string GetHash() 
            =>   _original.Guid    +"-" +
                $"{GetRenderSettings(_original.ImageStorage).ImageProcessorSettings.ProcessingROI}-" +
                $"{_original.CurrentLayer.Name}"                                              + "-" +
                $"{_original.CurrentLayer.ID}-"                                               +
                $"{_original.ImageStorage.FlipRotateInfo.State}-"                             +
                $"{_original.ImageStorage.CropAdjustment?.CropCenter}-"                       +
                $"{_original.ImageStorage.CropAdjustment?.CropAngle}-"                        +
                $"{_original.ImageStorage.CropAdjustment?.CropLocation}-"                     +
                $"{_original.ImageStorage.CropAdjustment?.CropSize}";

        public Size GetPreviewSize()
        {
            var originalSize = _original.ImageStorage.ImageInfo.CurrentImageSize;
            ImageOrientationEnum orientation = _original.ImageStorage.FlipRotateInfo.GetImageOrientation();
            // The helper turns the current size back into the size before flip/rotate, based on
            // the orientation from the document's flip/rotate info.
            return FlipRotateHelper.GetSizeBeforeFlipRotate(originalSize, orientation);
        }
    }
}
