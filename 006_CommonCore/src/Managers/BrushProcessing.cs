/*
 * Queues brush work and render requests onto a document's processing manager. On the zoom path, an
 * operation goes onto the zoom queue first, and then a render setting built by the helper is added
 * as a zoom render. CopyProcessorAndRender instead touches the fit-to-screen, main and low queues:
 * each gets a reblend of layer IDLayer and then its own copy of the zoom processor, and a
 * fit-to-screen render follows. IDLayer and IsShowMask are caller-set state read by these methods,
 * so they must be set before the calls that use them.
 */
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;

namespace Common.Core.Managers
{
    /// <summary>
    /// Реализует логику работы кисти
    /// </summary>
    public class BrushProcessing
    {
        /// <summary>
        /// One helper per instance builds every render setting added here; which builder is called
        /// picks the render kind (zoom, mask-only, or fit-to-screen).
        /// </summary>
        private readonly BrushSettingsHelper _brushSettingsHelper;

        /// <summary>
        /// Read only by CopyProcessorAndRender, to decide whether the low queue also starts showing
        /// the mask of IDLayer.
        /// </summary>
        public bool IsShowMask { get; set; }
        /// <summary>
        /// Layer id put into every reblend and show-mask operation this class creates.
        /// </summary>
        public uint IDLayer { get; set; }

        public BrushProcessing()
        {
            _brushSettingsHelper = new BrushSettingsHelper();
        }

        /// <summary>
        /// Goes through RaiseLayerOperationRequested to EnqueueBrushOperation, so the render added
        /// when isRender is true passes true to CreateRenderSettingForBrushZoom, unlike
        /// EnqueueZoomRender, which passes false.
        /// </summary>
        public void Enqueue(IImageDocument document, ProcessingOperation operation, bool isRender)
        {
            RaiseLayerOperationRequested(document, operation, isRender);
        }

        /// <summary>
        /// Same order as EnqueueZoom (operation, then render), but the render setting asks for the
        /// mask alone.
        /// </summary>
        public void EnqueueOnlyMaskRender(IImageDocument document, ProcessingOperation operation)
        {
            document.ProcessingManager.EnqueueOperationZoomAsync(operation);
            var setting = _brushSettingsHelper.CreateRenderSettingRenderOnlyMaskForZoom(document.ImageStorage.ImageState);
            document.ProcessingManager.AddRenderOperationZoomAsync(setting, false);
        }

        /// <summary>
        /// The operation is queued before the render so that the render request comes after it on
        /// the zoom path.
        /// </summary>
        public void EnqueueZoom(IImageDocument document, ProcessingOperation operation)
        {
            document.ProcessingManager.EnqueueOperationZoomAsync(operation);
            EnqueueZoomRender(document);
        }

        public void EnqueueZoomRender(IImageDocument document)
        {
            var setting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(document.ImageStorage.ImageState, false);
            document.ProcessingManager.AddRenderOperationZoomAsync(setting, false);
        }

        /// <summary>
        /// Show-mask is sent only to the low queue; nothing here turns it on for zoom, main or
        /// fit-to-screen.
        /// </summary>
        public void StartReceiveMaskForLowProcessing(IProcessingManager processingManager)
        {
            processingManager.EnqueueOperationLow(new Operations.Mask.ShowMaskLayerInResultOperation(IDLayer));
        }

        /// <summary>
        /// Sends layer id 0 in place of IDLayer to the same operation type that
        /// StartReceiveMaskForLowProcessing uses.
        /// </summary>
        public void StopReceiveMaskForLowProcessing(IProcessingManager processingManager)
        {
            processingManager.EnqueueOperationLow(new Operations.Mask.ShowMaskLayerInResultOperation(0));
        }

        /// <summary>
        /// CopyMiplImageProcessor is called once per queue, so the three queues each receive their
        /// own copy. On each queue the reblend of IDLayer is enqueued before the processor swap.
        /// The result is always true.
        /// </summary>
        public bool CopyProcessorAndRender(IProcessingManager processingManager, IImageState state, IProcessingExtended processingZoom)
        {
            processingManager.EnqueueOperationFitToScreen(new LayerNeedReblendOperation(IDLayer));
            var copyParserAndRender = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            processingManager.EnqueueOperationFitToScreenAsync(copyParserAndRender);

            processingManager.EnqueueOperationMain(new LayerNeedReblendOperation(IDLayer));
            copyParserAndRender = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            processingManager.EnqueueOperationMainAsync(copyParserAndRender);

            processingManager.EnqueueOperationLow(new LayerNeedReblendOperation(IDLayer));
            copyParserAndRender = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            processingManager.EnqueueOperationLowAsync(copyParserAndRender);
            // Runs after the low queue has had its processor copy enqueued, so the show-mask
            // request follows the swap on that queue.
            if (IsShowMask)
            {
                StartReceiveMaskForLowProcessing(processingManager);
            }

            var setting = _brushSettingsHelper.CreateRenderSettingForBrushFitToScreen(state);
            processingManager.AddRenderOperationFitToScreenAsync(setting);

            return true;
        }

        /// <summary>
        /// The tail of CopyProcessorAndRender without copying a processor: reblend IDLayer on the
        /// fit-to-screen queue, then request the fit-to-screen render.
        /// </summary>
        public void RenderFitToScreen(IProcessingManager processingManager, IImageState state)
        {
            processingManager.EnqueueOperationFitToScreen(new LayerNeedReblendOperation(IDLayer));
            var setting = _brushSettingsHelper.CreateRenderSettingForBrushFitToScreen(state);
            processingManager.AddRenderOperationFitToScreenAsync(setting);
        }

        private void EnqueueBrushOperation(IImageDocument document, ProcessingOperation operation, bool isRender)
        {
            document.ProcessingManager.EnqueueOperationZoomAsync(operation);
            // With isRender false only the operation is queued; a later EnqueueZoomRender call can
            // add the render.
            if (!isRender)
                return;
            var setting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(document.ImageStorage.ImageState, true);
            document.ProcessingManager.AddRenderOperationZoomAsync(setting, false);
        }

        private void RaiseLayerOperationRequested(IImageDocument document, ProcessingOperation operation, bool isRender)
        {
            EnqueueBrushOperation(document, operation, isRender);
        }
    }
}
