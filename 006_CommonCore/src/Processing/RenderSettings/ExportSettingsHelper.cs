/*
 * Builds the render setting used for export: the whole current image is the region, scaled to the
 * requested size, with crop applied, export mode on, full quality and the cache off.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using MiplWrapper;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Хэлпер с логикой создания настроек рендерингов инструмента экспорта
    /// </summary>
    internal class ExportSettingsHelper
    {
        /// <summary>
        /// Создание объекта настроек рендеринга для рендеринга во время экспорта
        /// </summary>
        /// <param name="imageStorage"></param>
        /// <param name="resultSize"></param>
        public RenderSetting CreateRenderSettingForExport(
            IImageStorage imageStorage,
            Size resultSize
        )
        {
            // CurrentImageSize, not ImageSize as in the crop helper, sets the region, e.g.
            // 5000x3000 gives 0,0,5000,3000.
            Size imageSize = imageStorage.ImageInfo.CurrentImageSize;

            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = new Rectangle(Point.Empty, imageSize),
                    ProcessingSize = resultSize,
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = true,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = false,
                    IsUseCache = false
                };

            // ImageResultSize repeats resultSize here instead of being left empty, so the same
            // size goes to both the processor settings and the render setting.
            RenderSetting result =
                new RenderSetting(imageStorage.FlipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = resultSize,
                    ProcessingRender = ProcessingRenderEnum.None
                };

            return result;
        }
    }
}
