/*
 * Keeps the brush state of one layer: the layer ID taken when the controller is created, and
 * whether its mask is to be rendered. Most calls become operations queued on every main processor
 * of the document; mask settings, density/feather forcing and strokes go only through the
 * asynchronous main queue. CreateMiplBrushController must come first, since StartBrushAsync and
 * the mask calls use the mode and layer ID it sets; strokes follow StartBrushAsync, and
 * FinishBrush or CancelBrush ends a session, with FreeResources at the end.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Operations.Brush;
using Common.Core.Operations.Mask;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Managers.Brush
{
    /// <summary>
    /// Drives the engine brush of a document's layout: every call is queued as a processing
    /// operation on the document's main processors. The mask is shown while a brush session with a
    /// mask runs.
    /// </summary>
    public class BrushManager
    {
        /// <summary>
        /// True only from StartBrushAsync until the next StopReceiveMask, and only when the mode
        /// shows a mask; it gates mask rendering.
        /// </summary>
        private bool _isShowMask;
        private BrushServiceMode _mode;

        /// <summary>
        /// The layer whose mask zoom is switched on and off; zero until a controller is created.
        /// </summary>
        public uint IDLayer { get; private set; }

        public void CreateMiplBrushController(BrushServiceMode mode, IImageDocument document, ILayout layout)
        {
            // Stops the mask of the previous layer before IDLayer changes, otherwise that layer
            // would keep rendering its mask.
            StopReceiveMask(document);
            _mode = mode;
            IDLayer = layout.ID;
            document.ProcessingManager.EnqueueOperationAllMain(new CreateBrushControllerOperation(IDLayer));
        }

        public void SetBrushSetting(IImageDocument document, BrushSettingWrapper brushSetting)
        {
            document.ProcessingManager.EnqueueOperationAllMain(new SetBrushSettingOperation(brushSetting));
        }

        public void SetMaskSetting(IImageDocument document, MaskSettingWrapper maskSetting)
        {
            document.ProcessingManager.EnqueueOperationMainAsync(new SetMaskSettingOperation(maskSetting));
        }

        public void ForceDensityFeatherApplying(IImageDocument document)
        {
            document.ProcessingManager.EnqueueOperationMainAsync(new ForceDensityFeatherApplyingOperation());
        }

        public void SetBrushMode(IImageDocument document, BrushModeEnum brushMode)
        {
            document.ProcessingManager.EnqueueOperationAllMain(new SetBrushModeOperation(brushMode));
        }

        public Task StartBrushAsync(IImageDocument document)
        {
            // Every mode except ControlerWithoutMask shows the mask while brushing.
            _isShowMask = _mode != BrushServiceMode.ControlerWithoutMask;
            StartReceiveMask(document);
            document.ProcessingManager.EnqueueOperationAllMain(new StartBrushOperation());
            // The start is only queued, so the returned task completes before the brush has
            // actually started.
            return Task.CompletedTask;
        }

        public void FinishBrush(IImageDocument document)
        {
            document.ProcessingManager.EnqueueOperationAllMain(new FinishBrushOperation());
        }

        public void CancelBrush(IImageDocument document)
        {
            document.ProcessingManager.EnqueueOperationAllMain(new CancelBrushOperation());
        }

        public void ApplyLinearGradient(IImageDocument document, LinearGradientSettingWrapper setting, bool isPreview)
        {
            document.ProcessingManager.EnqueueOperationAllMain(new ApplyLinearGradientOperation(setting, isPreview));
        }

        public void ApplyRadialGradient(IImageDocument document, RadialGradientSettingWrapper setting, bool isPreview)
        {
            document.ProcessingManager.EnqueueOperationAllMain(new ApplyRadialGradientOperation(setting, isPreview));
        }

        public void Stroke(IImageDocument document, Point point)
        {
            document.ProcessingManager.EnqueueOperationMainAsync(new StrokeOperation(point));
        }

        public void StartReceiveMask(IImageDocument document)
        {
            if (_isShowMask)
            {
                document.ProcessingManager.SetRenderMaskZoom(IDLayer, true);
            }
        }

        public void StopReceiveMask(IImageDocument document)
        {
            _isShowMask = false;
            // Unlike the other calls, this one and FreeResources accept a document without a
            // processing manager.
            document.ProcessingManager?.SetRenderMaskZoom(IDLayer, false);
        }

        public void FreeResources(IImageDocument document)
        {
            StopReceiveMask(document);
            // Resets the engine brush after the mask is stopped; the mask flag stays false until
            // the next StartBrushAsync.
            document.ProcessingManager?.EnqueueOperationAllMain(new ResetBrushOperation());
        }

        public void SetBrushImageOrientation(IImageDocument document, FlipRotateInfo flipRotateInfo)
        {
            document.ProcessingManager.EnqueueOperationAllMain(new SetBrushImageOrientationOperation(flipRotateInfo.GetImageOrientation()));
        }
    }
}
