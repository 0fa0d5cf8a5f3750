/*
 * Holds the current image document behind a TaskCompletionSource so readers can await whichever
 * load is in progress. StartLoad cancels the pending source, replaces it and raises NewLoadStarted
 * with the new task. EndLoad completes that task with a non-null document and raises
 * NewLoadFinished. GetDocumentAsync awaits the current task as it stands, while WaitDocumentAsync
 * retries on cancellation, so a caller caught by a superseded load ends up awaiting the newest
 * one.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Extensions;

namespace Common.Core.Document
{
    public class DocumentStateSynchronizer : IDocumentStateWriter, IDocumentStateReporter
    {
        private TaskCompletionSource<IImageDocument> _taskCompletionSource;

        public event Action<Task<IImageDocument>> NewLoadStarted;
        public event Action<IImageDocument> NewLoadFinished;

        public DocumentStateSynchronizer()
        {
            _taskCompletionSource = new TaskCompletionSource<IImageDocument>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Starts completed with null, so a reader arriving before any load gets null at once
            // instead of waiting.
            _taskCompletionSource.TrySetResult(null);
        }

        public async Task<IImageDocument> GetDocumentAsync()
        {
            return await _taskCompletionSource.Task.FreeContext();
        }

        public async Task<IImageDocument> WaitDocumentAsync()
        {
            try
            {
                return await GetDocumentAsync().FreeContext();
            }
            catch (OperationCanceledException)
            {
                // A newer StartLoad canceled the awaited task, and this call now picks up the
                // replacement source.
                return await WaitDocumentAsync().FreeContext();
            }
        }

        public void StartLoad()
        {
            // Has no effect if the previous load already completed; otherwise its awaiters see
            // cancellation.
            _taskCompletionSource?.TrySetCanceled();
            _taskCompletionSource = new TaskCompletionSource<IImageDocument>(TaskCreationOptions.RunContinuationsAsynchronously);
            NewLoadStarted?.Invoke(_taskCompletionSource.Task);
        }

        public void EndLoad(IImageDocument imageDocument)
        {
            // A null document completes nothing, so the task stays pending.
            if (imageDocument != null)
            {
                _taskCompletionSource.TrySetResult(imageDocument);
                NewLoadFinished?.Invoke(imageDocument);
            }
        }
    }
}
