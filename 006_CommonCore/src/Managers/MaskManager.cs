/*
 * Applies mask edits to a layer on the zoom processing and passes the result on to the other
 * views. Each edit is queued on the zoom queue. Edits that change the mask then request a zoom
 * render and queue a PauseOperation. That operation copies the zoom processing's image processor
 * into the fit-to-screen, main and low processings and renders fit-to-screen. CopyMask skips the
 * render and copy steps, and ShowMask only publishes an event.
 */
using static Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Mask;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Core.Managers
{
    public class MaskManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IProcessingManager _processingManager;
        private readonly IImageStorage _imageStorage;

        private MaskSettingsHelper _maskSettingsHelper;

        public MaskManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            // The aggregator is taken from the global event container rather than from the
            // constructor.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _processingManager = processingManager;
            _imageStorage = imageStorage;

            Init();
        }

        public void ClearMask(uint idLayer)
        {
            Enqueue(new ClearMaskOperation(idLayer), true);
        }

        public void InvertMask(uint idLayer)
        {
            Enqueue(new InvertMaskOperation(idLayer), true);
        }

        public void FillMask(uint idLayer)
        {
            Enqueue(new FillMaskOperation(idLayer), true);
        }

        public void CopyMask(uint idLayer)
        {
            Enqueue(new CopyMaskOperation(idLayer), false);
        }

        public void PasteMask(uint idLayer)
        {
            Enqueue(new PasteMaskOperation(idLayer), true);
        }

        public void ShowMask(bool isShow)
        {
            _eventAggregator.GetEvent<ShowMask>().Publish(isShow);
        }

        public void RemoveMask(uint idLayer)
        {
            Enqueue(new RemoveMaskOperation(idLayer), true);
        }

        private void Init()
        {
            _maskSettingsHelper = new MaskSettingsHelper();
        }

        private void Enqueue(ProcessingOperation operation, bool isRender)
        {
            // Neither the operation nor the render is awaited, so the caller returns immediately.
            _processingManager.EnqueueOperationZoomAsync(operation);
            if (isRender)
            {
                _processingManager.AddRenderOperationZoomAsync(_maskSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState),false);
                // Queued behind the mask operation on the same zoom queue, so the processor copy
                // reflects the applied edit.
                CopyProcessorFromZoomToFitToScreenAsync();
            }

        }

        private System.Threading.Tasks.Task CopyProcessorFromZoomToFitToScreenAsync()
        {
            var operation = new PauseOperation<bool>(CopyProcessorAndRender);
            return _processingManager.EnqueueOperationZoomAsync<bool>(operation);
        }

        private bool CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            // CopyMiplImageProcessor is called separately for each of the three target
            // processings.
            var operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationFitToScreenAsync(operation);

            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationMainAsync(operation);

            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationLowAsync(operation);

            var imageSetting = _maskSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState);
            // Only the fit-to-screen view is rendered here; main and low just receive the
            // processor.
            _processingManager.AddRenderOperationFitToScreenAsync(imageSetting);
            return true;
        }
    }
}
