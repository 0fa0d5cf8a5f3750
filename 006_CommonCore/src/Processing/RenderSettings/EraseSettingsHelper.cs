/*
 * Builds render settings for the erase tool in two forms: a zoom form over the visible rectangle
 * and a fit-to-screen form over the whole image. Both use the cache at full quality and pass false
 * as the RenderSetting's second constructor argument. The class implements IEraseSettings and
 * carries an inpaint method that the container fills through property injection; neither builder
 * reads it.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Unity;
using MiplWrapper;
using Common.Infrastructure.Logics.Loggers;
using Common.Core.Managers;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Хэлпер с логикой создания настроек рендерингов инструмента Лад
    /// </summary>
    public class EraseSettingsHelper : IEraseSettings
    {
        /// <summary>
        /// Вариант заливки места для удаления объекта
        /// </summary>
        [Dependency]
        public ImageInpaintMethodEnum ImageInpaintMethod { get; set; }

        /// <summary>
        /// Создание объекта настроек рендеринга для инструмента Щетка
        /// </summary>
        /// <param name="imageState"></param>
        /// <param name="isRenderPartImage"></param>
        public RenderSetting CreateRenderSettingForBrushZoom(
            IImageState imageState,
            bool isRenderPartImage = true
        )
        {
            // The path choice is the same as in the brush zoom builder, but the RenderSetting here
            // gets false instead of true as its second argument.
            ProcessingRenderEnum renderPath = ProcessingRenderEnum.HighNoRes;
            if (!isRenderPartImage)
            {
                renderPath = ProcessingRenderEnum.None;
            }

            // The region is the visible rectangle, and GetZoomImageSize of its size is the output
            // size.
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

            // The flip and rotate info comes from the image state, so the render uses the
            // orientation currently stored there.
            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = renderPath
                };

            return result;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга для рендеринга вписанного изображения инструментом Щетка
        /// </summary>
        /// <param name="imageState"></param>
        public RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState)
        {
            // The region is the whole image from the origin, sized by GetImageSize, and the
            // fit-to-screen size of that same value is the output.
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

            // The HighNoResMask path is fixed here, which sets this apart from the brush
            // fit-to-screen builder's HighFit path.
            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = ProcessingRenderEnum.HighNoResMask
                };

            return result;
        }
    }
}
