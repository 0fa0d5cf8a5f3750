/*
 * Turns a synchronous operation into one that callers can await. Execute runs the subclass's
 * ExecuteOperation and completes a task with its result or its exception. Cancel and Abort finish
 * the same task early, as cancelled or with the type's default value.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Operations
{
    /// <summary>
    /// Список команд, которые требуют ожидания завершения всех остальных команд.
    /// Например, AsyncRenderOperation, GetMergedImageOperation, ExportImageOperation, PauseOperation
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ProcessingOperationWaitable<T> : ProcessingOperation, ICancelableOperation
    {
        /// <summary>
        /// Cancel, Abort and a successful result all use Try methods, so whichever of these comes
        /// first wins and the others are ignored.
        /// </summary>
        readonly TaskCompletionSource<T> _tcs = new TaskCompletionSource<T>();
        protected abstract T ExecuteOperation(Interfaces.IProcessingExtended processingManager);

        public Task<T> Task => _tcs.Task;

        public sealed override void Execute(Interfaces.IProcessingExtended processingManager)
        {
            try
            {
                T result = ExecuteOperation(processingManager);
                _tcs.TrySetResult(result);
            }
            catch (System.Exception ex)
            {
                Log.Warning(ex);
                _tcs.SetException(ex);
            }
        }

        public void Cancel()
        {
            _tcs.TrySetCanceled();
        }

        public void Abort()
        {
            _tcs.TrySetResult(default(T));
        }
    }
}
