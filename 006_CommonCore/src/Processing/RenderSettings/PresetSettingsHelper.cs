/*
 * Builds a render setting for preset processing from a region and output size given by the caller.
 * It matches PickerSettingsHelper's builder except that it uses preview quality and the cache.
 */
using MiplWrapper;
using Common.Infrastructure.Logics.Loggers;
using System.Drawing;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Хэлпер с логикой создания настроек рендерингов работы PreSet обработки
    /// </summary>
    public class PresetSettingsHelper
    {
        /// <summary>
        /// Создание объекта настроек рендеринга для обработки объекта
        /// </summary>
        public RenderSetting CreateRenderSettingForPreset(
            FlipRotateInfo flipRotateInfo,
            System.Drawing.Rectangle rect,
            Size size
        )
        {
            // rect and size pass through unchanged, e.g. a 0,0,200,150 rect with size 100x75 sets
            // that region and a 100x75 processing size.
            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = rect,
                    ProcessingSize = size,
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = true,
                    IsUseCache = true
                };

            // The result is created with true as the second argument and the None path, and its
            // result size is left empty.
            RenderSetting result =
                new RenderSetting(flipRotateInfo, true)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = ProcessingRenderEnum.None
                };

            return result;
        }
    }
}
