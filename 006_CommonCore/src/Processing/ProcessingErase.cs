/*
 * Renders the erase effect for one operation through the rendering steps inherited from Processing
 * and packs their output into a RenderResult. The constructor records the image orientation from
 * the flip/rotate info. Render then computes the update rectangle, renders, and adds the original
 * image, histogram or mask only when the render flags or the mask state ask for them. It returns
 * null when rendering is skipped, finds nothing to update, fails, is aborted or the instance is
 * disposed; otherwise it raises the finished event and returns the result.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Processing
{
    /// <summary>
    /// Provides methods for processing the erase effect
    /// </summary>
    public class ProcessingErase : Processing
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingErase"/> class.
        /// </summary>
        /// <param name="flipRotateInfo">The flip rotate info.</param>
        public ProcessingErase(FlipRotateInfo flipRotateInfo) : base(ProcessingTypeEnum.Erase, new ProcessingSettings(System.Drawing.Color.Transparent, "not used", "not used", null)) => SetImageOrientation(flipRotateInfo.GetImageOrientation());

        /// <inheritdoc />
        public override IRenderResult Render(long operationId, RenderSetting renderSettings)
        {
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.DoNotRender))
            {
                return null;
            }
            // Abort state is reset on every call, so an abort from an earlier render does not
            // cancel this one.
            _canAbortRendering = renderSettings.GetIsRenderAbortable();
            _isRenderAborted = false;
            using (new MiplScopeProfiler("MiplRender"))
            {
                RaiseRenderStarted(renderSettings);
                RenderResult renderResult = new RenderResult(operationId, renderSettings.RenderLogger);
                renderResult.ProcessingType = ProcessingType;
                renderResult.ProcessingRender = renderSettings.ProcessingRender;
                ImageProcessorSettingsWrapper imageProcessorSettings = renderSettings.ImageProcessorSettings;
                // FinalRect is stored on the settings object, so RenderImage and
                // GetRenderResultImage both see the same update region.
                imageProcessorSettings.FinalRect = GetUpdateRect(renderSettings);
                if (!IsNeedRenderCheckUpdateRect(renderSettings))
                {
                    return null;
                }
                // Abort and disposal are checked after RenderImage returns, since either can
                // happen while it runs.
                if (!RenderImage(imageProcessorSettings) || _isRenderAborted || _disposed)
                {
                    return null;
                }
                // Once the image is rendered, aborting is turned off so the remaining result steps
                // run to completion.
                _canAbortRendering = false;
                renderResult.ImageCurrent = GetRenderResultImage(imageProcessorSettings.ProcessingROI, imageProcessorSettings.FinalRect, renderSettings.ImageResultSize, renderSettings.FlipRotateInfo);
                using (new MiplScopeProfiler("RenderOriginalImage"))
                {
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.ReturnOriginalImage))
                    {
                        renderResult.ImageOriginal = RenderOriginalImage(imageProcessorSettings.ProcessingROI, imageProcessorSettings.ProcessingSize, renderSettings.FlipRotateInfo);
                    }
                }
                using (new MiplScopeProfiler("RenderHistogram"))
                {
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.ReturnHistogram))
                    {
                        renderResult.HistogramGenerator = CreateHistogramGenerator();
                    }
                }
                if (_isRenderMask)
                {
                    using (new MiplScopeProfiler("RenderMask"))
                    {
                        // When a mask is rendered, the OnlyNonZoomedRender flag is cleared on the
                        // result while the other flags stay as requested.
                        renderResult.ProcessingRender &= ~ProcessingRenderEnum.OnlyNonZoomedRender;
                        renderResult.ImageCurrent.GLImageMask = RenderGLMask(imageProcessorSettings.ProcessingROI, imageProcessorSettings.FinalRect);
                        renderResult.ImageCurrent.IsMaskRender = true;
                    }
                }
                // Bitmaps are built only on the first fit-to-screen render of a layer effect; the
                // flag is then cleared so later renders skip this.
                if (ProcessingType == ProcessingTypeEnum.LayerEffect && _firstRenderFitToScreen)
                {
                    using (new MiplScopeProfiler("RenderBitmapSourceForFitToScreen"))
                    {
                        renderResult.ImageCurrent?.CreateBitmap();
                        renderResult.ImageOriginal?.CreateBitmap();
                        _firstRenderFitToScreen = false;
                    }
                }
                using (new MiplScopeProfiler("RaiseRenderFinished"))
                {
                    RaiseRenderFinished(renderResult);
                    return renderResult;
                }
            }
        }
    }
}
