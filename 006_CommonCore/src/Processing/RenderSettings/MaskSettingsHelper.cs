/*
 * Builds render settings for a masked layer in two forms: fit-to-screen over the whole image with
 * the HighFit path, and zoom over the visible rectangle with the HighReal path. Both apply crop,
 * use the cache and run at full quality. Only the fit-to-screen form passes true as the
 * RenderSetting's second argument.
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
    /// Хэлпер с логикой создания настроек рендерингов
    /// </summary>
    internal class MaskSettingsHelper
    {
        /// <summary>
        /// Создание объекта настроек рендеринга для слоя с маской FitToScreen
        /// </summary>
        public RenderSetting CreateRenderSettingForFitToScreen(
            IImageState imageState)
        {
            // The region spans GetImageSize from the origin, e.g. 4000x3000 gives 0,0,4000,3000,
            // and the fitted size of that is the output.
            Size currentSize = imageState.GetImageSize();

            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = new Rectangle(Point.Empty, currentSize),
                    ProcessingSize = imageState.GetFitToScreenImageSize(currentSize),
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = false,
                    IsUseCache = true
                };

            // Passes true as the second argument, matching BrushSettingsHelper's fit-to-screen
            // form, which uses the same HighFit path and the same sizes.
            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, true)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = ProcessingRenderEnum.HighFit,
                };

            return result;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга для слоя с маской Zoom
        /// </summary>
        public RenderSetting CreateRenderSettingForZoom(
            IImageState imageState)
        {
            // The result equals the one from CropSettingsHelper.CreateRenderSettingForZoom: the
            // same region, output size, HighReal path and false second argument.
            Rectangle imageRect = imageState.GetVisibleImageRect();
            Size resultSize = imageRect.Size;

            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = imageRect,
                    ProcessingSize = imageState.GetZoomImageSize(resultSize),
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = false,
                    IsUseCache = true
                };

            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = ProcessingRenderEnum.HighReal,
                };

            return result;
        }
    }
}
