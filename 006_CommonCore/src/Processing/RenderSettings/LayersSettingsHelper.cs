/*
 * Builds render settings for the main layer view and keeps one piece of state between calls.
 * SetIsLensCorrectionPreviewFlag records whether the last parameter belongs to lens correction,
 * and the next CreateRenderSettingForLow consumes and clears that flag. Other builders cover zoom
 * at full quality, fit-to-screen with a path chosen by the caller, and a low-quality fit-to-screen
 * preview that checks a cancellation token. Each builder tags its RenderSetting's logger with a
 * label. IsCanProcessingZoom reports whether the image grid has a size.
 */
using System.Drawing;
using System.Threading;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using MiplWrapper;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Хэлпер с логикой создания настроек рендерингов работы со слоями обработки фотографий (отдаленный рендер)
    /// </summary>
    public class LayersSettingsHelper
    {
        /// <summary>
        /// Имя эффекта коррекции оптики
        /// </summary>
        private const string LensCorrectionEffectName = "MIPLLensCorrectionEffect";
        
        /// <summary>
        /// Флаг, что изображение низкого разрешения будет отрисовывать режим корректировки оптики
        /// В этом случае, если параметр не диафрагма, то будет рендериться отдаленный слой
        /// </summary>
        private bool _isLensCorrectionPreview;

        /// <summary>
        /// Установка флага для рендера режима коррекции объекта 
        /// </summary>
        /// <param name="effectName"></param>
        /// <param name="parameterName"></param>
        public void SetIsLensCorrectionPreviewFlag(string effectName, string parameterName)
        {
            // Any other effect clears the flag, so an earlier lens edit does not carry over once a
            // different effect is reported.
            if (effectName != LensCorrectionEffectName)
            {
                _isLensCorrectionPreview = false;
                return;
            }

            // Inside the lens effect, the two vignette parameters also clear the flag, while any
            // other parameter name, null included, sets it; e.g. MIPLLensCorrectionEffect with
            // Vignette gives false, and with any other name gives true.
            if (parameterName == "Vignette"
                || parameterName == "Vignette Midpoint")
            {
                _isLensCorrectionPreview = false;
                return;
            }

            _isLensCorrectionPreview = true;
        }

        /// <summary>
        /// Определяет, будет ли приложение пытаться рассчитать рендеринг сцены
        /// </summary>
        /// <param name="imageState"></param>
        public bool IsCanProcessingZoom(IImageState imageState)
        {
            // Both a 0x0 size and System.Windows.Size.Empty count as no grid; Empty is a separate
            // value whose dimensions are negative infinity, so it needs its own test.
            if (imageState.ImageStateInfo.ImagesGridSize == new System.Windows.Size(0, 0)
                || imageState.ImageStateInfo.ImagesGridSize == System.Windows.Size.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга для Приближения
        /// </summary>
        public RenderSetting CreateRenderSettingForZoom(
            IImageState imageState,
            bool isAbortable = true
        )
        {
            // The visible rectangle is the region and GetZoomImageSize of its size is the output,
            // at full quality with the HighReal path.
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

            // isAbortable is passed through to RenderSetting and defaults to true for this
            // builder.
            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, isAbortable);
            result.RenderLogger.AppendMessage("Zoom");

            result.ImageProcessorSettings = imageProcessorSettings;
            result.ImageResultSize = Size.Empty;
            result.ProcessingRender = ProcessingRenderEnum.HighReal;

            return result;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга для рендеринга вписанного изображения инструментом Щетка
        /// </summary>
        /// <param name="imageState"></param>
        /// <param name="processingRender"></param>
        /// <param name="imageSize"></param>
        /// <param name="isAbortable"></param>
        public RenderSetting CreateRenderSettingForFitToScreen(
            IImageState imageState,
            ProcessingRenderEnum processingRender,
            Size imageSize,
            bool isAbortable = true
        )
        {
            // The region spans the caller's imageSize from the origin rather than the state's
            // image size, so callers choose what counts as the whole image, e.g. 3000x2000 gives
            // 0,0,3000,2000.
            Rectangle visibleRect = new Rectangle(Point.Empty, imageSize);

            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = visibleRect,
                    ProcessingSize = imageState.GetFitToScreenImageSize(imageSize),
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = false,
                    IsUseCache = true
                };

            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, isAbortable);
            // The label includes the chosen path, e.g. FitToScreen-HighFit when processingRender
            // is HighFit.
            result.RenderLogger.AppendMessage($"FitToScreen-{processingRender}");
            result.ImageProcessorSettings = imageProcessorSettings;
            result.ImageResultSize = Size.Empty;
            result.ProcessingRender = processingRender;
            return result;
        }

        /// <summary>
        /// Создание объекта настроек рендеринга для рендерняга низкого разрешения
        /// </summary>
        public RenderSetting CreateRenderSettingForLow(IImageState imageState)
        {
            // Two sizes come from the same visible rectangle: the low size feeds the processor,
            // while the zoom size is stored as ImageResultSize.
            Rectangle imageRect = imageState.GetVisibleImageRect();
            Size resultSize = imageState.GetZoomImageSize(imageRect.Size);
            Size lowResultSize = imageState.GetLowImageSize(imageRect.Size);

            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = imageRect,
                    ProcessingSize = lowResultSize,
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = _isLensCorrectionPreview,
                    IsPreviewQuality = true,
                    IsUseCache = true
                };

            // The flag is read into the settings above and then cleared, so only the first low
            // render after a lens parameter change carries IsLensCorrectionPreview as true; later
            // renders get false until SetIsLensCorrectionPreviewFlag sets it again.
            _isLensCorrectionPreview = false;

            // Always abortable, with no parameter to change that, and always the None render path.
            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, true);
            result.RenderLogger.AppendMessage("Low");
            result.ImageProcessorSettings = imageProcessorSettings;
            result.ImageResultSize = resultSize;
            result.ProcessingRender = ProcessingRenderEnum.None;

            return result;
        }

        /// <summary>
        /// A low-quality render of the whole image fitted to the screen, for look previews.
        /// </summary>
        public RenderSetting CreateRenderSettingForLowFitToScreenPreview(IImageState imageState, bool isAbortable, CancellationToken cancellationToken)
        {
            // Cancellation is checked once, before any size is read; a token cancelled after this
            // point does not stop the method.
            cancellationToken.ThrowIfCancellationRequested();
            Size imageSize = imageState.GetImageSize();

            // The output size chains two calls: the whole image size is fitted to the screen, and
            // that fitted size is passed to GetLowImageSize.
            ImageProcessorSettingsWrapper imageProcessorSettings =
                new ImageProcessorSettingsWrapper
                {
                    ProcessingROI = new Rectangle(Point.Empty, imageSize),
                    ProcessingSize = imageState.GetLowImageSize(imageState.GetFitToScreenImageSize(imageSize)),
                    FinalRect = Rectangle.Empty,
                    IsApplyCrop = true,
                    IsExportMode = false,
                    IsLensCorrectionPreview = false,
                    IsPreviewQuality = true,
                    IsUseCache = true
                };

            // Unlike CreateRenderSettingForLow, this does not read or clear the lens correction
            // flag, and ImageResultSize stays empty.
            RenderSetting result =
                new RenderSetting(imageState.ImageStateInfo.FlipRotateInfo, isAbortable);
            result.RenderLogger.AppendMessage("LowFitToScreenPreview");
            result.ImageProcessorSettings = imageProcessorSettings;
            result.ImageResultSize = Size.Empty;
            result.ProcessingRender = ProcessingRenderEnum.None;

            return result;
        }
    }
}
