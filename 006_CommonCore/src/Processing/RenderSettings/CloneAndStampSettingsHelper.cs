/*
 * Builds one render setting for the stamp tool over the visible image rectangle, scaled to the
 * zoom size. It applies crop, leaves the cache off, and passes false as the RenderSetting's second
 * constructor argument.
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
    /// Хэлпер с логикой создания настроек рендерингов инструмента Штамп
    /// </summary>
    internal class CloneAndStampSettingsHelper
    {
        /// <summary>
        /// Создание объекта настроек рендеринга
        /// </summary>
        /// <param name="imageState"></param>
        /// <param name="processingType"></param>
        public RenderSetting CreateRenderSetting(
            IImageState imageState,
            ProcessingRenderEnum? processingType = null
        )
        {
            // A null processingType falls back to the enum's default value rather than to a chosen
            // path, so callers that omit it get that default.
            ProcessingRenderEnum processingRender = processingType.GetValueOrDefault();

            Rectangle imageRect = imageState.GetVisibleImageRect();
            Size resultSize = imageRect.Size;

            // Unlike the brush and crop zoom settings, IsUseCache is false here, so this render is
            // not marked to use the cache.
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
                    IsUseCache = false
                };

            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, false)
                {
                    ImageProcessorSettings = imageProcessorSettings,
                    ImageResultSize = Size.Empty,
                    ProcessingRender = processingRender
                };

            return result;
        }
    }
}
