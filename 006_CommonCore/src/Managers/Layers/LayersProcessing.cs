/*
 * Routes a document's processing operations into the pipelines of its ProcessingManager (main,
 * low, zoom and fit-to-screen) and requests renders. The shared state lives in the document's
 * ProcessingDocumentData: a batch counter plus a main and a low batch queue. While the counter is
 * above zero, Enqueue and EnqueueWithoutRender park operations in the main queue; the EndUpdate
 * methods decrement or reset the counter and flush the queues. A flushed or unbatched main
 * operation goes through the AllMain enqueue calls, then a fit-to-screen render plus a zoom render
 * when zoom can be processed. The class keeps no state of its own.
 */
namespace Common.Core.Managers.Layers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Core.Helpers;
    using Core.Interfaces;
    using Core.Operations;
    using Core.Processing;

    using Infrastructure.Common.Extensions;
    using Infrastructure.Enums;
    using Infrastructure.Extensions;

    public class LayersProcessing : ILayersProcessing
    {
        /// <summary>
        /// Null-safe: with no document or no processing data nothing happens; the batch state
        /// itself is opened inside ProcessingDocumentData.BeginUpdate.
        /// </summary>
        public void BeginUpdate(IImageDocument document)
        {
            var proccessingDocumentData = document?.ProcessingDocumentData;
            proccessingDocumentData?.BeginUpdate();
        }

        /// <summary>
        /// Closes one batch level. Only the call that brings CountBatchUpdateMode to exactly zero
        /// flushes: the low queue is sent and awaited first, then the main queue is sent with a
        /// fit-to-screen and zoom render, and finally the queues are cleaned.
        /// </summary>
        public async Task EndUpdateAsync(IImageDocument document, CancellationToken cancellationToken = default)
        {
            var processingDocumentData = document?.ProcessingDocumentData;
            if (processingDocumentData != null)
            {
                // Example: with the counter at 2, this call leaves 1 and flushes nothing; the next
                // call reaches 0 and flushes. A counter already at 0 drops to -1, which also skips
                // the flush.
                processingDocumentData.CountBatchUpdateMode--;
                if (processingDocumentData.CountBatchUpdateMode == 0)
                {
                    if (processingDocumentData.BatchUpdateLowQueue.HasItems())
                    {
                        await RaiseLayerLowBatchOperationRequestedAsync(document, processingDocumentData.BatchUpdateLowQueue).FreeContext();
                    }

                    if (processingDocumentData.BatchUpdateQueue.HasItems())
                    {
                        await RaiseLayerBatchOperationRequestedAsync(document, processingDocumentData.BatchUpdateQueue, cancellationToken).FreeContext();
                    }

                    // Runs only after both flushes and their awaited renders have finished.
                    document.ProcessingDocumentData.CleanBatchUpdateQueue();
                }
            }
        }
        
        /// <summary>
        /// Closes the batch at any nesting depth by setting the counter to 0, then flushes only the
        /// main queue and leaves the low queue untouched. The returned task yields one render
        /// result, or two when zoom can be processed.
        /// </summary>
        public Task<IRenderResult[]> EndUpdateWaitRenderAsync(IImageDocument document, CancellationToken cancellationToken)
        {
            var processingDocumentData = document?.ProcessingDocumentData;
            if (processingDocumentData != null)
            {
                processingDocumentData.CountBatchUpdateMode = 0;
                var task = RaiseLayerBatchOperationRequestedWaitRender(document, processingDocumentData.BatchUpdateQueue, cancellationToken);
                // Clearing the field only drops the reference; the queue object was already handed
                // to the enqueue call above.
                processingDocumentData.BatchUpdateQueue = null;
                
                return task;
            }

            // Without a document or processing data, the method returns null rather than a task.
            return null;
        }

        /// <summary>
        /// Closes one batch level like EndUpdateAsync, with these differences: the main queue is
        /// rendered with RenderOriginalWithWaitRender, the queue's ToString() serves as the trace
        /// message, no cancellation token is passed, and CleanBatchUpdateQueue is not called here.
        /// </summary>
        public async Task EndUpdateRenderOriginalAsync(IImageDocument document)
        {
            var processingDocumentData = document?.ProcessingDocumentData;
            if (processingDocumentData != null)
            {
                processingDocumentData.CountBatchUpdateMode--;
                if (processingDocumentData.CountBatchUpdateMode == 0)
                {
                    if (processingDocumentData.BatchUpdateLowQueue.HasItems())
                    {
                        await RaiseLayerLowBatchOperationRequestedAsync(document, processingDocumentData.BatchUpdateLowQueue).FreeContext();
                    }

                    if (processingDocumentData.BatchUpdateQueue.HasItems())
                    {
                        document.ProcessingManager.EnqueueOperationsAllMain(processingDocumentData.BatchUpdateQueue);
                        
                        await AddRenderFitToScreenZoomAsync(document, ProcessingRenderEnum.RenderOriginalWithWaitRender, processingDocumentData.BatchUpdateQueue.ToString()).FreeContext();
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the batch counter: the operation goes straight to the low pipeline, followed by
        /// a low render unless doRender is false.
        /// </summary>
        public void EnqueuePreview(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            RaiseLayerPreviewOperationRequested(document, operation, doRender);
        }

        /// <summary>
        /// While a batch is open, the operation is parked in BatchUpdateQueue (skipped if that
        /// queue is null) and rendered on flush. Otherwise it is sent to the main pipelines at
        /// once, and a fit-to-screen and zoom render is started without being awaited.
        /// </summary>
        public void Enqueue(IImageDocument document, ProcessingOperation operation)
        {
            var proccessingDocumentData = document?.ProcessingDocumentData;
            if (proccessingDocumentData != null)
            {
                if (proccessingDocumentData.CountBatchUpdateMode > 0)
                {
                    proccessingDocumentData.BatchUpdateQueue?.Enqueue(operation);
                }
                else
                {
                    RaiseLayerOperationRequested(document, operation);
                }
            }
        }
        
        /// <summary>
        /// Same batching rule as Enqueue. Unbatched operations reach the main pipelines with no
        /// render, while batched ones are rendered when the batch is flushed.
        /// </summary>
        public void EnqueueWithoutRender(IImageDocument document, ProcessingOperation operation)
        {
            var proccessingDocumentData = document?.ProcessingDocumentData;
            if (proccessingDocumentData != null)
            {
                if (proccessingDocumentData.CountBatchUpdateMode > 0)
                {
                    proccessingDocumentData.BatchUpdateQueue.Enqueue(operation);
                }
                else
                {
                    EnqueueLayerOperation(document, operation, doRender: false);
                }
            }
        }

        /// <summary>
        /// Returns default(T) without enqueuing when no layer in document.Layers has the given ID.
        /// Otherwise the operation runs on the main pipeline with no render, and its result is
        /// returned.
        /// </summary>
        public async Task<T> ExecuteOperation<T>(PauseOperation<T> operation, IImageDocument document, uint layerID)
        {
            if (document.Layers.Find(x => x.ID == layerID) == null)
            {
                return default;
            }

            return await this.EnqueueOperationForMainWithoutRenderAsync(document, operation).FreeContext();
        }

        /// <summary>
        /// Bypasses the batch counter and requests no render; the ProcessingManager's task is
        /// returned directly.
        /// </summary>
        public Task<T> EnqueueOperationForMainWithoutRenderAsync<T>(IImageDocument document, ProcessingOperationWaitable<T> operation)
        {
            return document.ProcessingManager.EnqueueOperationMainAsync(operation);
        }

        public Task<T> EnqueueOperationCloneAndStampAsync<T>(IImageDocument document, ProcessingOperationWaitable<T> operation)
        {
            return document.ProcessingManager.EnqueueOperationCloneAndStampAsync(operation);
        }

        /// <summary>
        /// CopyMiplImageProcessor is called three times so that the main, low and fit-to-screen
        /// pipelines each get their own copy. Then a RenderOriginal fit-to-screen render is
        /// started, handed to DontAwaitLogError rather than awaited, and the method returns true in
        /// every case.
        /// </summary>
        public bool CopyProcessorZoomAndRender(IImageDocument document, IProcessingExtended processingZoom)
        {
            var operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            document.ProcessingManager.EnqueueOperationMain(operation);

            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            document.ProcessingManager.EnqueueOperationLow(operation);

            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            document.ProcessingManager.EnqueueOperationFitToScreen(operation);

            var settingFitToScreen = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForFitToScreen(
                document.ImageStorage.ImageState,
                ProcessingRenderEnum.RenderOriginal,
                document.ImageStorage.ImageState.GetImageSize());
            document.ProcessingManager.AddRenderOperationFitToScreenAsync(settingFitToScreen).DontAwaitLogError();

            return true;
        }

        /// <summary>
        /// Sends the operation to the zoom pipeline only, without awaiting its task. When doRender
        /// is true, a zoom render is added only if IsCanProcessingZoom allows it, with false as its
        /// second argument.
        /// </summary>
        public void EnqueueOperationOnlyForZoom(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationZoomAsync(operation);
            if (!doRender)
            {
                return;
            }

            var settingZoom = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState);
            if (document.ProcessingDocumentData.LayersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                document.ProcessingManager.AddRenderOperationZoomAsync(settingZoom, false);
            }
        }

        /// <summary>
        /// Flushes a main batch: enqueues every operation on the main pipelines, then awaits the
        /// fit-to-screen and zoom render, tagged with all the operations' trace messages.
        /// </summary>
        public static async Task BatchLayerOperationRequestedAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations, CancellationToken cancellationToken = default)
        {
            // Materializes the sequence once because it is read twice, for enqueueing and for the
            // message; an array passes through without copying.
            var operationsArray = operations as ProcessingOperation[] ?? operations.ToArray();
            document?.ProcessingManager.EnqueueOperationsAllMain(operationsArray);

            // Example: two operations with trace messages "A" and "B" give the log text "A, B".
            string message = string.Join(", ", operationsArray.Select(x => x.GetTraceMessage()));
            await AddRenderFitToScreenZoomAsync(document, ProcessingRenderEnum.RenderOriginal, message, cancellationToken).FreeContext();
        }

        /// <summary>
        /// Queues the edits and builds both render settings; the returned task
        /// finishes when every queued render has produced its result.
        /// </summary>
        public static Task<IRenderResult[]> LayerOperationsWaitRenderAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations, CancellationToken cancellationToken)
        {
            document.ProcessingManager.EnqueueOperationsAllMain(operations);

            var settingFitToScreen = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForFitToScreen(
                document.ImageStorage.ImageState,
                ProcessingRenderEnum.RenderOriginalWithWaitRender,
                document.ImageStorage.ImageState.GetImageSize());

            var settingZoom = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForZoom(
                document.ImageStorage.ImageState);

            return AddRenderLayerOperationWait(
                document,
                settingFitToScreen,
                settingZoom);
        }

        /// <summary>
        /// Shared path for unbatched main operations: enqueues on all main pipelines and, unless
        /// doRender is false, starts the fit-to-screen and zoom render without awaiting it, so the
        /// caller returns before rendering.
        /// </summary>
        private static void EnqueueLayerOperation(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationAllMain(operation);
            if (!doRender)
            {
                return;
            }

            AddRenderFitToScreenZoomAsync(document, ProcessingRenderEnum.RenderOriginal, operation.GetTraceMessage());
        }

        /// <summary>
        /// Flushes the low batch queue: enqueues on the low pipeline, then awaits one low render
        /// built from the current image state.
        /// </summary>
        private static async Task BatchLayerLowOperationRequestedAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations)
        {
            document.ProcessingManager.EnqueueOperationsLow(operations);
            var settingLow = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForLow(document.ImageStorage.ImageState);
            await document.ProcessingManager.AddRenderOperationLowAsync(settingLow);
        }

        /// <summary>
        /// Builds the fit-to-screen setting with the given render mode, plus the zoom setting, and
        /// writes the same message to both render loggers. It then awaits whichever task
        /// AddRenderLayerOperationAsync returns.
        /// </summary>
        private static async Task AddRenderFitToScreenZoomAsync(
            IImageDocument document,
            ProcessingRenderEnum renderEnum,
            string message,
            CancellationToken cancellationToken = default)
        {
            var settingFitToScreen = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForFitToScreen(
                document.ImageStorage.ImageState,
                renderEnum,
                document.ImageStorage.ImageState.GetImageSize());
            var settingZoom = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForZoom(
                document.ImageStorage.ImageState);
            settingZoom.RenderLogger.AppendMessage(message);
            settingFitToScreen.RenderLogger.AppendMessage(message);
            
            await AddRenderLayerOperationAsync(document, settingFitToScreen, settingZoom).FreeContext();
        }

        /// <summary>
        /// Preview path: low pipeline only. The low render carries the operation's trace message,
        /// and its task is discarded.
        /// </summary>
        private static void EnqueuePreviewLayerOperation(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationLow(operation);
            if (doRender)
            {
                var settingLow = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForLow(document.ImageStorage.ImageState);
                settingLow.RenderLogger.AppendMessage(operation.GetTraceMessage());
                _ = document.ProcessingManager.AddRenderOperationLowAsync(settingLow);
            }
        }

        /// <summary>
        /// Always queues the fit-to-screen render. When zoom can be processed, the returned task is
        /// replaced by the zoom render's, so awaiting it waits on one render only: zoom if
        /// possible, otherwise fit-to-screen.
        /// </summary>
        private static Task<IRenderResult> AddRenderLayerOperationAsync(
            IImageDocument document,
            RenderSetting fitToScreenSetting,
            RenderSetting zoomSetting)
        {
            var task = document.ProcessingManager.AddRenderOperationFitToScreenAsync(fitToScreenSetting);

            if (document.ProcessingDocumentData.LayersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                task = document.ProcessingManager.AddRenderOperationZoomAsync(zoomSetting);
            }

            return task;
        }

        /// <summary>
        /// Unlike AddRenderLayerOperationAsync, keeps every render task: the result array holds the
        /// fit-to-screen result first and, when zoom can be processed, the zoom result second.
        /// </summary>
        private static Task<IRenderResult[]> AddRenderLayerOperationWait(
            IImageDocument document,
            RenderSetting fitToScreenSetting,
            RenderSetting zoomSetting)
        {
            var tasks = new List<Task<IRenderResult>>()
            {
                document.ProcessingManager.AddRenderOperationFitToScreenAsync(fitToScreenSetting),
            };

            if (document.ProcessingDocumentData.LayersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                var task = document.ProcessingManager.AddRenderOperationZoomAsync(zoomSetting);
                tasks.Add(task);
            }

            return Task.WhenAll(tasks.ToArray());
        }

        /// <summary>
        /// This and the other Raise methods below only forward their arguments to the matching
        /// helper.
        /// </summary>
        private static void RaiseLayerPreviewOperationRequested(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            EnqueuePreviewLayerOperation(document, operation, doRender);
        }

        private static void RaiseLayerOperationRequested(IImageDocument document, ProcessingOperation operation)
        {
            EnqueueLayerOperation(document, operation);
        }

        private static async Task RaiseLayerBatchOperationRequestedAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations, CancellationToken cancellationToken)
        {
            await BatchLayerOperationRequestedAsync(document, operations, cancellationToken).FreeContext();
        }

        private static async Task RaiseLayerLowBatchOperationRequestedAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations)
        {
            await BatchLayerLowOperationRequestedAsync(document, operations).FreeContext();
        }

        private static Task<IRenderResult[]> RaiseLayerBatchOperationRequestedWaitRender(
            IImageDocument document,
            IEnumerable<ProcessingOperation> operations,
            CancellationToken cancellationToken)
        {
            return LayerOperationsWaitRenderAsync(document, operations, cancellationToken);
        }
    }
}
