/*
 * Builds render settings that cover the whole original image and scale it to a target size, in two
 * variants: a preview form with preview quality and export mode off, and a full form with export
 * mode on and full quality. Both apply crop, leave the cache off and the final rectangle and
 * result size empty, use the None render path, and create the RenderSetting with false as its
 * second constructor argument.
 */
using Common.Core.Processing.RenderSettings;
using System.Drawing;
using Common.Infrastructure.Enums;
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using Unity;
using MiplWrapper;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Models.FlipRotate;
using Point = System.Drawing.Point;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Хэлпер с логикой создания настроек рендерингов 
    /// </summary>
    internal class BatchSettingsHelper
    {
		/// <summary>
		/// Создание объекта настроек рендеринга для пакетного применения фильтров с предпросмотром
		/// </summary>
		/// <param name="flipRotateInfo">Информация об отражении и повороте</param>
		/// <returns></returns>
		public RenderSetting CreateRenderSettingForPreview(
            FlipRotateInfo flipRotateInfo,
            Size originalSize,
            Size targetSize
        )
        {
            // The region of interest starts at the origin and spans originalSize, e.g. 4000x3000
            // gives the rectangle 0,0,4000,3000; targetSize then sets the processing output size.
            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = new Rectangle(Point.Empty, originalSize),
                    ProcessingSize = targetSize,
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = true,
                    IsUseCache = false
                };

            RenderSetting result =
                new RenderSetting(flipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = ProcessingRenderEnum.None,
                };

            return result;
        }

        /// <summary>
        /// Общий хелпер, используемый для генерации настроек всей операции
        /// </summary>
        /// <param name="flipRotateInfo"></param>
        /// <param name="originalSize"></param>
        /// <param name="targetSize"></param>
        /// <returns></returns>
        public RenderSetting CreateRenderSetting(
            FlipRotateInfo flipRotateInfo,
            Size originalSize,
            Size targetSize
        )
        {
            // Differs from the preview method only in IsExportMode true and IsPreviewQuality
            // false; every other processor field matches.
            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = new Rectangle(Point.Empty, originalSize),
                    ProcessingSize = targetSize,
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = true,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = false,
                    IsUseCache = false,
                };

            // The RenderSetting values are the same as in the preview method, so the two results
            // differ only in their processor settings.
            RenderSetting result =
                new RenderSetting(flipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = ProcessingRenderEnum.None,
                };

            return result;
        }
    }
}
