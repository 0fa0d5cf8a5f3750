/*
 * Contract for sending a document's processing operations to its pipelines and requesting renders.
 * BeginUpdate and the EndUpdate methods bracket a batch: in LayersProcessing, Enqueue and
 * EnqueueWithoutRender hold operations while the document's batch counter is above zero, and
 * EndUpdate flushes them. Every BeginUpdate should therefore be paired with one EndUpdate call.
 * The remaining methods bypass batching and target a single pipeline.
 */
namespace Common.Core.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;

    using Common.Core.Operations;

    public interface ILayersProcessing
    {
        void BeginUpdate(IImageDocument document);
        
        bool CopyProcessorZoomAndRender(IImageDocument document, IProcessingExtended processingZoom);
        
        Task EndUpdateAsync(IImageDocument document,  CancellationToken cancellationToken = default);
        
        Task EndUpdateRenderOriginalAsync(IImageDocument document);
        
        Task<IRenderResult[]> EndUpdateWaitRenderAsync(IImageDocument document, CancellationToken cancellationToken);

        void Enqueue(IImageDocument document, ProcessingOperation operation);
        
        Task<T> EnqueueOperationCloneAndStampAsync<T>(IImageDocument document, ProcessingOperationWaitable<T> operation);
        
        Task<T> EnqueueOperationForMainWithoutRenderAsync<T>(IImageDocument document, ProcessingOperationWaitable<T> operation);

        void EnqueueOperationOnlyForZoom(IImageDocument document, ProcessingOperation operation, bool doRender = true);

        void EnqueuePreview(IImageDocument document, ProcessingOperation operation, bool doRender = true);

        void EnqueueWithoutRender(IImageDocument document, ProcessingOperation operation);

        Task<T> ExecuteOperation<T>(PauseOperation<T> operation, IImageDocument document, uint layerID);
    }
}
