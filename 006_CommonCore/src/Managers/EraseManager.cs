/*
 * Drives an erase session on the processing manager's erase queue. InitAsync crops the whole
 * current image from the main processing, builds a ProcessingErase holding an image layer and an
 * adjustment layer, and enters erase mode. Brush, mask and stroke calls then queue operations
 * against the adjustment layer (IDLayer), and each is followed by a zoom render. EraseAsync
 * applies the mask to the image layer, inpaints it and stacks a fresh image/adjustment pair on
 * top. FreeResourcesAsync removes every layer recorded in _eraseLayersList, resets the brush and
 * leaves erase mode.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Brush;
using Common.Core.Operations.Layers;
using Common.Core.Operations.Mask;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Core.Managers
{
    public class EraseManager
    {
        private readonly IProcessingManager _processingManager;
        private readonly INumberGeneratorService _numberGenerator;
        private readonly IImageStorage _imageStorage;

        private ProcessingErase _eraseProcessing;

        private readonly IEraseSettings _eraseSettingsHelper;

        /// <summary>
        /// IDs of every layer this session has added, in creation order. EraseAsync appends a new
        /// pair on each call, and only FreeResourcesAsync removes the layers themselves.
        /// </summary>
        private readonly List<uint> _eraseLayersList;
        /// <summary>
        /// Layer that receives the pasted mask and is inpainted by EraseOperation; EraseAsync
        /// replaces it on each call.
        /// </summary>
        private uint _currentImageLayerID;
        /// <summary>
        /// Adjustment layer created against the current image layer; brush, stroke and mask
        /// operations target it through IDLayer.
        /// </summary>
        private uint _currentAdjustmentLayerID;
        /// <summary>
        /// Gate for StartReceiveMask. StartBrush sets it and StopReceiveMask clears it, so mask
        /// rendering resumes only after a brush has started.
        /// </summary>
        private bool _isShowMask;

       

        public uint IDLayer => _currentAdjustmentLayerID;

        public EraseManager(IProcessingManager processingManager,
            IImageStorage imageStorage, INumberGeneratorService numberGenerator,
            IEraseSettings eraseSettings)
        {
            _isShowMask = false;
            _eraseSettingsHelper = eraseSettings;
            _numberGenerator = numberGenerator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _eraseLayersList = new List<uint>();
        }

        /// <summary>
        /// Runs InitAsync when no erase processing exists, on first use or after
        /// FreeResourcesAsync. It then switches mask rendering off, queues a fit-to-screen render
        /// and creates the brush controller on the current adjustment layer, and finally awaits a
        /// zoom render.
        /// </summary>
        public async Task CreateMiplBrushControllerAsync()
        {
            if (_eraseProcessing == null)
            {
                await InitAsync();
            }
            StopReceiveMask();
            RenderFitToScreen();
            Enqueue(new CreateBrushControllerOperation(IDLayer));
           
            var zoomSetting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState,false);
            await _processingManager.AddRenderOperationEraseAsync(zoomSetting);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            Enqueue(new SetBrushSettingOperation(brushSetting));
        }

        /// <summary>
        /// The render task returned by EnqueueAsync is discarded, so the caller does not wait for
        /// the setting to apply or the render to finish; the other EnqueueAsync callers below
        /// behave the same way.
        /// </summary>
        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            EnqueueAsync(new SetMaskSettingOperation(maskSetting));
        }

        public void ForceDensityFeatherApplying()
        {
            EnqueueAsync(new ForceDensityFeatherApplyingOperation());
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            Enqueue(new SetBrushModeOperation(brushMode));
        }

        public void StartBrush()
        {
            // The flag must be set before StartReceiveMask runs, because that method returns at
            // once while the flag is false.
            _isShowMask = true;
            StartReceiveMask();
            Enqueue(new StartBrushOperation());
        }

        public void FinishBrush()
        {
            Enqueue(new FinishBrushOperation(null));
        }

        public void CancelBrush()
        {
            EnqueueAsync(new CancelBrushOperation());
        }

        public void Stroke(System.Windows.Point point)
        {
            EnqueueAsync(new StrokeOperation(point));
        }

        public void ClearMask()
        {
            EnqueueAsync(new ClearMaskOperation(IDLayer));
        }

        public void StartReceiveMask()  
        {
            // Does nothing until StartBrush has set the flag, and StopReceiveMask clears it again.
            if (!_isShowMask)
            {
                return;
            }

            _processingManager.SetRenderMaskErase(IDLayer, true);
          
            var zoomSetting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, false);
            // The render request is not awaited, so the method returns without waiting for it.
            _processingManager.AddRenderOperationEraseAsync(zoomSetting);
        }

        public void StopReceiveMask()
        {
            _isShowMask = false;
            _processingManager.SetRenderMaskErase(IDLayer, false);
        }

        /// <summary>
        /// Tears the session down in a fixed order: mask rendering off, all layers removed, brush
        /// reset, then ExitEraseMode. Clearing _eraseProcessing last makes the next
        /// CreateMiplBrushControllerAsync run InitAsync again.
        /// </summary>
        public async Task FreeResourcesAsync()
        {
                StopReceiveMask();

                // All removal operations are queued before any is awaited, and the list is cleared
                // only after every one of them has completed.
                var list = new Task<bool>[_eraseLayersList.Count];

                for (int i = 0; i < _eraseLayersList.Count; i++)
                {
                    var removeLayerOperation = new RemoveLayerOperation(_eraseLayersList[i]);
                    list[i] = _processingManager.EnqueueOperationEraseAsync<bool>(removeLayerOperation);
                }
                await Task.WhenAll(list);
                _eraseLayersList.Clear();

                var resetBrushOperation = new ResetBrushOperation();
                // The brush reset is awaited before ExitEraseMode is called.
                await EnqueueAsync(resetBrushOperation);
                _processingManager.ExitEraseMode();

                _eraseProcessing = null;            
        }

        public void SetBrushImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            Enqueue(new SetBrushImageOrientationOperation(flipRotateInfo.GetImageOrientation()));
        }

        private Task<IMiplImage> GetCroppedImageAsync()
        {
            // The crop rectangle starts at the origin and spans the full current size. For
            // example, a size of 4000x3000 gives Rectangle(0, 0, 4000, 3000), so the whole image
            // is taken.
            var size = _imageStorage.ImageInfo.CurrentImageSize;
            var cropArea = new Rectangle(Point.Empty, size);
            return _processingManager.EnqueueOperationMainAsync(new PrepareEraseOperation(cropArea, size)) ;
        }

        private async Task<ProcessingErase> CreateEraseProcessingAsync()
        {
            var croppedImage = await GetCroppedImageAsync();
            if (croppedImage == null)
            {
                throw new NullReferenceException("GetCroppedImage error");
            }

            // The new processing is passed to EnterEraseMode only later, in InitAsync, so its
            // layers are added by queuing operations on it directly.
            var eraseProcessing = new ProcessingErase(_imageStorage.FlipRotateInfo);

            _currentImageLayerID = _numberGenerator.GetNextID();
            var addImageLayerOperation = new AddImageLayerOperation(croppedImage, _currentImageLayerID);
            await eraseProcessing.EnqueueOperationAsync(addImageLayerOperation);
            _eraseLayersList.Add(_currentImageLayerID);

            _currentAdjustmentLayerID = _numberGenerator.GetNextID();
            // The adjustment layer gets its own generated ID and is given the image layer's ID,
            // which ties it to that layer.
            var addAdjustmentLayerOperation = new AddAdjustmentLayerOperation(_currentAdjustmentLayerID, _currentImageLayerID);
            await eraseProcessing.EnqueueOperationAsync(addAdjustmentLayerOperation);
            _eraseLayersList.Add(_currentAdjustmentLayerID);
         

            return eraseProcessing;
        }

        private async Task<IMiplImage> GetErasedImageAsync()
        {
            var size = _imageStorage.ImageInfo.CurrentImageSize;
            var cropArea = new Rectangle(Point.Empty, size);

            // Each step is awaited, so the steps run in order: the mask is copied from the
            // adjustment layer, pasted onto the image layer, and then EraseOperation inpaints that
            // layer with the configured method.
            var copyMaskOperation = new CopyMaskOperation(_currentAdjustmentLayerID);
            await _processingManager.EnqueueOperationEraseAsync(copyMaskOperation);

            var pasteMaskOperation = new PasteMaskOperation(_currentImageLayerID);
            await _processingManager.EnqueueOperationEraseAsync(pasteMaskOperation);

            var erasedImage = await _processingManager.EnqueueOperationEraseAsync(new EraseOperation(_currentImageLayerID,
                _eraseSettingsHelper.ImageInpaintMethod));
            
            return erasedImage;
        }

        /// <summary>
        /// Produces the inpainted image, throws if none comes back, and makes that image the new
        /// base for further brushing.
        /// </summary>
        public async Task<IMiplImage> EraseAsync()
        {
            var erasedImage = await GetErasedImageAsync();
            if (erasedImage == null)
            {
                throw new NullReferenceException("GetErasedImage error");
            }

            // Masks are removed from every recorded layer, older pairs included, while the layers
            // themselves stay. For example, after InitAsync the list holds [image1, adjust1].
            // After the first EraseAsync it holds [image1, adjust1, image2, adjust2], and the next
            // call clears masks on all four.
            var list = new Task<bool>[_eraseLayersList.Count];

            for (int i = 0; i < _eraseLayersList.Count; i++)
            {
                var removeMaskOperation = new RemoveMaskOperation(_eraseLayersList[i]);
                list[i] = _processingManager.EnqueueOperationEraseAsync<bool>(removeMaskOperation);
            }
            await Task.WhenAll(list);

            // From here on, IDLayer returns the new adjustment layer, so later brush and mask
            // operations act on the erased result.
            _currentImageLayerID = _numberGenerator.GetNextID();
            var addImageLayerOperation = new AddImageLayerOperation(erasedImage, _currentImageLayerID);
            await _processingManager.EnqueueOperationEraseAsync(addImageLayerOperation);
            _eraseLayersList.Add(_currentImageLayerID);

            _currentAdjustmentLayerID = _numberGenerator.GetNextID();
            var addAdjustmentLayerOperation = new AddAdjustmentLayerOperation(_currentAdjustmentLayerID, _currentImageLayerID);
            await _processingManager.EnqueueOperationEraseAsync(addAdjustmentLayerOperation);
            _eraseLayersList.Add(_currentAdjustmentLayerID);

            return erasedImage;
        }

        public Task<IMiplImage> GetCurrentImageAsync()
        {
            var imageSize = _imageStorage.ImageInfo.CurrentImageSize;
           
            return _processingManager.EnqueueOperationEraseAsync(new GetCurrentImageOperation(imageSize));
        }

        public async Task InitAsync()
        {
            // Drops IDs left from any earlier session before the new layers are recorded.
            _eraseLayersList.Clear();
            _eraseProcessing = await CreateEraseProcessingAsync();
            // Erase mode is entered only after both layers exist on the new processing.
            _processingManager.EnterEraseMode(_eraseProcessing);
        }

        /// <summary>
        /// Fire-and-forget path: it queues the operation on the erase queue and requests a zoom
        /// render without waiting for either.
        /// </summary>
        private void Enqueue(ProcessingOperation operation)
        {
            RaiseLayerOperationRequested(operation);
        }

        /// <summary>
        /// Awaitable path: the returned task completes once the operation has finished and the zoom
        /// render that follows it has produced its result.
        /// </summary>
        private Task<IRenderResult> EnqueueAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return RaiseLayerOperationRequestedRenderAsync(operation);
        }

        public void EnqueueBrushOperation(ProcessingOperation operation)
        {
            _processingManager.EnqueueOperationErase(operation);
            var zoomSetting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            _processingManager.AddRenderOperationEraseAsync(zoomSetting);
        }

        public Task<IRenderResult> EnqueueBrushOperationRenderAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            var t = _processingManager.EnqueueOperationEraseAsync<T>(operation);
            var zoomSetting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);

            // ContinueWith with default options runs whether the operation completed, faulted or
            // was cancelled, so the render is requested in every case. The .Result call blocks the
            // continuation's thread until the render finishes.
            return t.ContinueWith<IRenderResult>((t1) =>
            {
                var resultRender = _processingManager.AddRenderOperationEraseAsync(zoomSetting).Result;
                return resultRender;
            });
        }

        /// <summary>
        /// Queues several operations in one call and then requests a single zoom render for all of
        /// them.
        /// </summary>
        public void BatchBrushOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsErase(operations);
            var zoomSetting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            _processingManager.AddRenderOperationEraseAsync(zoomSetting);
        }

        private Task<IRenderResult> RaiseLayerOperationRequestedRenderAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return EnqueueBrushOperationRenderAsync(operation);
        }

        private void RaiseLayerOperationRequested(ProcessingOperation operation)
        {
            EnqueueBrushOperation(operation);
        }

        private void RaiseLayerBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchBrushOperationRequested(operations);
        }

        private void StartReceiveMaskForLowProcessing()
        {
            _processingManager.EnqueueOperationErase(new ShowMaskLayerInResultOperation(IDLayer));
        }

        private void StopReceiveMaskForLowProcessing()
        {
            _processingManager.EnqueueOperationErase(new ShowMaskLayerInResultOperation(0));
        }
     
        private void RenderFitToScreen()
        {
            var render = _eraseSettingsHelper.CreateRenderSettingForBrushFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationEraseAsync(render);
        }

        public Task<MiplMaskEmptyParameters> GetMaskEmptyParametersAsync(uint layerID)
        {
            // The lambda runs inside a PauseOperation on the erase queue, so it reads the mask
            // state in queue order with the other erase operations.
            return _processingManager.EnqueueOperationEraseAsync(new PauseOperation<MiplMaskEmptyParameters>(processing => processing.GetMaskEmptyParameters(layerID)));
        }
    }

   
}
