/*
 * Adapts a native clone-and-stamp brush controller to the shared Processing interface, so callers
 * can drive brush strokes through overrides and then render the results. The controller is created
 * per layer by CreateMiplCloneAndStampController and held in one field. Every other member returns
 * early, or returns null, while that field is null, so calls made before creation or after
 * ResetCloneAndStampBrush or Dispose are ignored. Starting, moving and finishing a stroke, and
 * reading the full result, each call CancelPreview first. Render packs the controller's last GL
 * result and its preview into a RenderResult, optionally limited to the region the controller
 * reports as changed.
 */
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Infrastructure.Enums;
using MiplWrapper;
using Rectangle = System.Drawing.Rectangle;

namespace Common.Core.Processing
{
    /// <summary>
    /// The processing class for the CloneAndStamp.
    /// </summary>
    public class ProcessingCloneAndStamp : Processing
    {
        /// <summary>
        ///  Stores the instance of the class CloneAndStampControllerWrapper.
        /// </summary>
        private CloneAndStampControllerWrapper _cloneAndStampController;

        /// <summary>
        /// Initializes a new instance of the ProcessingCloneAndStamp class.
        /// </summary>
        /// <param name="miplProcessor">Processor to do the image processing.</param>
        public ProcessingCloneAndStamp(MiplImageProcessor miplProcessor) :
       base(ProcessingTypeEnum.CloneAndStamp, new DataModels.ProcessingSettings(System.Drawing.Color.Transparent, "not used", "not used", null))
        {
            // No controller exists yet, so every brush call is ignored until
            // CreateMiplCloneAndStampController runs.
            SetMiplImageProcessor(miplProcessor);
        }

        /// <inheritdoc />
        public override void CreateMiplCloneAndStampController(uint idLayer)
        {
            // Every later brush, stroke, preview and render call works on the controller made here
            // for layer idLayer.
            _cloneAndStampController = ProcessorWrapper.CreateCloneAndStampController(idLayer);
        }

        /// <inheritdoc />
        public override void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting)
        {
            // Same guard as in the other brush methods: with no controller, the setting is dropped
            // rather than stored for later.
            if (_cloneAndStampController == null)
                return;
            _cloneAndStampController.SetBrushSetting(brushSetting);
        }

        /// <inheritdoc />
        public override void SetCloneAndStampBrushMode(BrushModeEnum brushMode)
        {
            if (_cloneAndStampController == null)
                return;
            _cloneAndStampController.SetBrushMode(brushMode);
        }

        /// <inheritdoc />
        public override void SetClonePoint(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetClonePoint(point);
        }

        /// <inheritdoc />
        public override void SetStampPoint(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetStampPoint(point);
        }

        /// <inheritdoc />
        public override void StartCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
                return;
            // The preview is cleared before the stroke begins, so the stroke starts without a
            // pending preview.
            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.StartStroke();
        }

        /// <inheritdoc />
        public override void FinishCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
                return;
            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.FinishStroke();
        }

        /// <inheritdoc />
        public override void CancelCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
                return;
            // Unlike start and finish, cancelling a stroke does not call CancelPreview, so any
            // preview is left in place.
            _cloneAndStampController.CancelStroke();
        }

        /// <inheritdoc />
        public override void StrokeCloneAndStamp(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // Each stroke point clears the current preview before it is applied.
            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.Stroke(point);
        }

        /// <inheritdoc />
        public override void PreviewCloneAndStamp(Point point)
        {
            if (_cloneAndStampController == null)
                return;
            // The preview stays pending until a stroke call or CancelPreviewCloneAndStamp clears
            // it; Render reads it through GetGLPreview.
            _cloneAndStampController.Preview(point);
        }

        /// <inheritdoc />
        public override void CancelPreviewCloneAndStamp()
        {
            if (_cloneAndStampController == null)
                return;
            _cloneAndStampController.CancelPreview();
        }

        /// <inheritdoc />
        public override void ResetCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
                return;
            _cloneAndStampController.CancelPreview();
            // After disposal the field is set to null, so later calls hit the null guards until
            // CreateMiplCloneAndStampController runs again.
            _cloneAndStampController.Dispose();
            _cloneAndStampController = null;
        }

        /// <inheritdoc />
        public override IMiplImage GetCloneAndStampFullResult()
        {
            if (_cloneAndStampController == null)
                return null;
            _cloneAndStampController.CancelPreview();
            return _cloneAndStampController.GetFullResult();
        }

        /// <summary>
        /// Gets the full result of clone and stamp in low resolution.
        /// </summary>
        /// <returns></returns>
        public ImageVary GetFullResultLowRes()
        {
            if (_cloneAndStampController == null)
                return null;
            MiplGLImage img = _cloneAndStampController.GetFullGLResultLowRes();
            // Both rectangles are empty because this is the whole low-resolution result, not a
            // region of the processing ROI.
            ImageVary vary = new ImageVary(Rectangle.Empty, Rectangle.Empty, null, false) { GLImage = img };
            return vary;
        }

        /// <inheritdoc />
        public override IRenderResult Render(long operationID, RenderSetting renderSettings)
        {
            // The DoNotRender flag ends the call before any event is raised or result is built.
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.DoNotRender))
                return null;

            RenderResult res = new RenderResult(operationID, renderSettings.RenderLogger);
            res.ProcessingType = ProcessingType;
            res.ProcessingRender = renderSettings.ProcessingRender;

            Rectangle cloneAndStampRect = Rectangle.Empty;
            // With OnlyUpdateRect, only the changed region is rendered. An empty region means
            // nothing to draw, so null is returned. Negative origins are clamped without changing
            // the size: (-5, 10, 20, 20) becomes (0, 10, 20, 20).
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.OnlyUpdateRect))
            {
                cloneAndStampRect = GetCloneAndStampUpdateRect();
                if (cloneAndStampRect == Rectangle.Empty)
                    return null;
                if (cloneAndStampRect.X < 0)
                    cloneAndStampRect.X = 0;
                if (cloneAndStampRect.Y < 0)
                    cloneAndStampRect.Y = 0;
            }

            // Size of the processing area after flip and rotate. Without OnlyUpdateRect the
            // rectangle stays empty (0 by 0), so this check passes for any non-negative size.
            System.Drawing.Size size = MiplFlipRotateHelper.GetFlipRotateSize(renderSettings.ImageProcessorSettings.ProcessingSize,
                renderSettings.FlipRotateInfo.GetImageOrientation());
            if (size.Width < cloneAndStampRect.Width || size.Height < cloneAndStampRect.Height)
                return null;
            // Raised only after every early exit, so each started event here is followed by
            // RaiseRenderFinished.
            RaiseRenderStarted(renderSettings);

            ImageVary current = RenderCloneAndStamp(renderSettings, cloneAndStampRect);
            ImageVary preview = RenderCloneAndStampPreview(renderSettings);

            res.ImageCurrent = current;
            // The same ImageVary object serves as both the current and the original image.
            res.ImageOriginal = current;
            res.ImagePreview = preview;
            RaiseRenderFinished(res);

            return res;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The null-conditional call covers instances where no controller was ever created or
            // it was already reset.
            base.Dispose(disposing);

            _cloneAndStampController?.Dispose();
            _cloneAndStampController = null;
        }

        /// <summary>
        /// Gets update rectangle of clone and stamp.
        /// </summary>
        /// <returns></returns>
        private Rectangle GetCloneAndStampUpdateRect()
        {
            if (_cloneAndStampController == null)
                return Rectangle.Empty;
            Rectangle rect = _cloneAndStampController.GetWorkingImageUpdateRect();
            // The working image's changed region wins; the preview's region is used only when the
            // working region is empty.
            return rect != Rectangle.Empty ? rect : _cloneAndStampController.GetPreviewUpdateRect();
        }

        /// <summary>
        /// Renders the clone and stamp.
        /// </summary>
        /// <param name="renderSettings">Render settings.</param>
        /// <param name="finalRect">Final rect of clone and stamp.</param>
        /// <returns></returns>
        private ImageVary RenderCloneAndStamp(RenderSetting renderSettings, Rectangle finalRect)
        {
            if (_cloneAndStampController == null)
                return null;
            // finalRect is empty unless Render ran with OnlyUpdateRect.
            MiplGLImage img = _cloneAndStampController.GetLastGLResult(renderSettings.ImageProcessorSettings.ProcessingROI,
                renderSettings.ImageProcessorSettings.ProcessingSize, finalRect);
            ImageVary vary = new ImageVary(renderSettings.ImageProcessorSettings.ProcessingROI, finalRect, null, false) { GLImage = img };

            return vary;
        }

        /// <summary>
        /// Renders the clone and stamp preview.
        /// </summary>
        /// <param name="renderSettings">Render settings.</param>
        /// <returns></returns>
        private ImageVary RenderCloneAndStampPreview(RenderSetting renderSettings)
        {
            if (_cloneAndStampController == null)
                return null;
            MiplGLImage img = _cloneAndStampController.GetGLPreview();
            // The preview covers the whole processing ROI, which is passed as both the ROI and the
            // final rectangle.
            ImageVary vary = new ImageVary(renderSettings.ImageProcessorSettings.ProcessingROI, renderSettings.ImageProcessorSettings.ProcessingROI, null, false) { GLImage = img };
            return vary;
        }
    }
}
