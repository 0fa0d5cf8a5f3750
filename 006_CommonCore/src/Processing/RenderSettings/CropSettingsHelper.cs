/*
 * Builds render settings for the crop tool in four forms: a zoom form with an optional render
 * path, a zoom form fixed to HighReal, a fit-to-screen form sized from the crop or the whole
 * image, and a fit-to-screen form with crop off. The fit-to-screen sizes pass through
 * MiplFlipRotateHelper.GetFlipRotateSize with the storage's orientation. Every form keeps export
 * mode off and gives false as the RenderSetting's second constructor argument.
 */
using System.Drawing;
using Common.Core.Managers;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Хэлпер с логикой создания настроек рендерингов инструмента Обрезка
    /// </summary>
    internal class CropSettingsHelper
    {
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
            // The path is HighNoRes unless isRenderPartImage is false, in which case None is used;
            // the flag has no other effect.
            ProcessingRenderEnum renderPath = ProcessingRenderEnum.HighNoRes;
            if (!isRenderPartImage)
            {
                renderPath = ProcessingRenderEnum.None;
            }

            // The visible rectangle is the region, and its size goes through GetZoomImageSize to
            // give the output size.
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
                    ProcessingRender = renderPath
                };

            return result;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга
        /// </summary>
        /// <param name="processingRender"></param>
        /// <param name="imageStorage"></param>
        /// <param name="cropAdjustment"></param>
        public RenderSetting CreateRenderSettingForFitToScreen(
            ProcessingRenderEnum processingRender,
            IImageStorage imageStorage,
            ICropAdjustment cropAdjustment
        )
        {
            // Starts from the full image size adjusted for orientation; this value is used only
            // when no crop adjustment is given.
            Size cropSize = MiplFlipRotateHelper.GetFlipRotateSize(
                        imageStorage.ImageInfo.ImageSize,
                        imageStorage.FlipRotateInfo.GetImageOrientation());
            // A non-null crop adjustment overrides the first computation with its CropSize, passed
            // through the same orientation call, so the plain image size matters only when
            // cropAdjustment is null.
            if (cropAdjustment != null)
            {
                cropSize = MiplFlipRotateHelper.GetFlipRotateSize(cropAdjustment.CropSize,
                    imageStorage.FlipRotateInfo.GetImageOrientation());
            }

            // The region starts at the origin and spans the oriented crop size, e.g. 1200x800
            // gives 0,0,1200,800; the fit-to-screen size of that becomes the output size.
            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = new Rectangle(Point.Empty, cropSize),
                    ProcessingSize = imageStorage.ImageState.GetFitToScreenImageSize(cropSize),
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = false,
                    IsUseCache = true
                };

            // The render path comes from the caller, and FlipRotateInfo comes from the storage
            // rather than from the image state.
            RenderSetting result =
                new RenderSetting(imageStorage.FlipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = processingRender
                };
            
            return result;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга для слоя с маской инструмента Обрезка
        /// </summary>
        public RenderSetting CreateRenderSettingForZoom(IImageState imageState)
        {
            // The visible rectangle is the region and its zoomed size is the output; HighReal is
            // always the path, with no caller option.
            Rectangle imageRect = imageState.GetVisibleImageRect();
            Size resultSize = imageState.GetZoomImageSize(imageRect.Size);

            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = imageRect,
                    ProcessingSize = resultSize,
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

        /// <summary>
        /// Создание объекта настроек рендеринга для превью инструмента Обрезка
        /// </summary>
        /// <param name="imageStorage"></param>
        public RenderSetting CreateRenderSettingForFitToScreenWithoutCrop(
            IImageStorage imageStorage)
        {
            // When the storage has no FlipRotateInfo, the orientation falls back to
            // MIPL_IMAGE_NOT_ROTATED, so the raw image size is passed to GetFlipRotateSize with
            // that orientation.
            ImageOrientationEnum imageOrientation = imageStorage.FlipRotateInfo == null
                ? ImageOrientationEnum.MIPL_IMAGE_NOT_ROTATED
                : imageStorage.FlipRotateInfo.GetImageOrientation();
            
            Size imageSize = MiplFlipRotateHelper.GetFlipRotateSize(
                imageStorage.ImageInfo.ImageSize,
                imageOrientation);

            // Crop is off and the cache flag is false, unlike the crop-aware fit-to-screen form,
            // so the region is the whole oriented image and no crop is applied.
            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = new Rectangle(Point.Empty, imageSize),
                    ProcessingSize = imageStorage.ImageState.GetFitToScreenImageSize(imageSize),
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = false,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = false,
                    IsUseCache = false
                };

            // FlipRotateInfo is passed on unchanged, including when it is null, and the render
            // path is None.
            RenderSetting result =
                new RenderSetting(imageStorage.FlipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = ProcessingRenderEnum.None
                };

            return result;
        }
    }
}
