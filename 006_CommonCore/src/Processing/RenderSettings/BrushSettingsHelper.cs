/*
 * Builds render settings for brush work from the current image state: a zoom form over the visible
 * rectangle, a fit-to-screen form over the whole image, and a zoom form that renders only a smooth
 * mask. Each one applies crop, uses the cache, runs at full quality with export mode off, and
 * passes true as the RenderSetting's second constructor argument. They differ in region, output
 * size and render path.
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
    /// Хэлпер с логикой создания настроек рендерингов 
    /// </summary>
    internal class BrushSettingsHelper
    {
        /// <summary>
        /// Создание объекта настроек рендеринга для инструмента Опрыскиватель
        /// </summary>
        /// <param name="imageState"></param>
        public RenderSetting CreateRenderSettingForBrushZoom(IImageState imageState, bool isRenderPartImage = true)
        {
            // HighNoRes is the default render path; passing isRenderPartImage as false switches to
            // None, which is the only effect of that flag.
            ProcessingRenderEnum renderPath = ProcessingRenderEnum.HighNoRes;
            if (!isRenderPartImage)
            {
                renderPath = ProcessingRenderEnum.None;
            }

            // The visible rectangle becomes the region of interest, and its size is passed to
            // GetZoomImageSize to get the output size.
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

            // FlipRotateInfo comes from the image state, so flips and rotations recorded there
            // apply to this render.
            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, true)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = renderPath
                };

            return result;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга для рендеринга вписанного изображения инструментом Щетка
        /// и рендеринга слоя с маской FitToScreen
        /// </summary>
        /// <param name="imageState"></param>
        public RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState)
        {
            // The region is the whole image from the origin, e.g. a 6000x4000 image yields
            // 0,0,6000,4000, and GetFitToScreenImageSize of that size gives the output size.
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

            // Unlike the zoom forms, this one always uses the HighFit render path and takes no
            // caller input for it.
            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, true)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = ProcessingRenderEnum.HighFit
                };

            return result;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга для рендеринга только слоя с маской слоя
        /// </summary>
        /// <param name="imageState"></param>
        public RenderSetting CreateRenderSettingRenderOnlyMaskForZoom(IImageState imageState)
        {
            // The mask-only path is fixed here; unlike the zoom method, there is no flag to turn
            // it off.
            ProcessingRenderEnum renderPath = ProcessingRenderEnum.OnlySmoothMaskForBrush;

            // The region and output size are derived the same way as in
            // CreateRenderSettingForBrushZoom, so for the same image state both cover the same
            // area.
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
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, true)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = renderPath,
                };

            return result;
        }
    }
}
