/*
 * Builds a render setting for the picker from a region and output size given by the caller. It
 * applies crop at full quality with the cache off, uses the None path, and passes true as the
 * RenderSetting's second argument.
 */
using System.Drawing;
using MiplWrapper;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Хэлпер с логикой создания настроек рендерингов работы с тестовыми объектами обработки при установки мест наложения слоев
    /// </summary>
    internal class PickerSettingsHelper
    {
        /// <summary>
        /// Создание объекта настроек рендеринга для обработки объекта
        /// </summary>
        public RenderSetting CreateRenderSettingForPicker(
            FlipRotateInfo flipRotateInfo,
            Rectangle rect,
            Size size
        )
        {
            // rect and size are used as given with no check, so an empty rect or size goes
            // straight into the processor settings.
            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = rect,
                    ProcessingSize = size,
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = false,
                    IsUseCache = false
                };

            // The flip and rotate info is the caller's, not read from any image state.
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
