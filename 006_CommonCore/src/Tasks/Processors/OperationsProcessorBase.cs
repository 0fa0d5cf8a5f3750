using Common.Core.Tasks.OperationItems;
using Common.Infrastructure.Logics.Loggers;
using System;
using System.Threading;

namespace Common.Core.Tasks.Processors
{
    /// <summary>
    /// Represents base class for any custom thread processors that independently tracks any running background operations 
    /// and executes it.
    /// Optimizes performance in an idle state, because thread will not be created until a new runthrough is generated.
    /// </summary>
    public abstract class OperationsProcessorBase : IDisposable
    {
        #region Fields

        /// <summary>
        /// Manual-reset event, so a signal raised while the worker is busy draining the queue stays
        /// set and the next Wait returns at once instead of losing the wake-up.
        /// </summary>
        private readonly ManualResetEventSlim _isWorkAvailable;
        private CancellationTokenSource _stopThreadTokenSource;
        private Thread _thread;
        private volatile bool _disposed;
        private readonly object _threadLock = new object();
        [ThreadStatic]
        private static CancellationToken _runQueueToken;

        protected readonly ThreadPriority ThreadPriority;
        protected readonly IOperationItemProvider OperationProvider;

        #endregion

        #region Properties

        /// <summary>
        /// Reads the current worker thread, which exists only after StartThread has run at least
        /// once.
        /// </summary>
        public int Id => _thread.ManagedThreadId;
        public bool IsAlive => _thread != null && _thread.IsAlive;
        /// <summary>
        /// Upper bound on each idle wait, so the loop rechecks cancellation at least every 300 ms
        /// even when no work arrives.
        /// </summary>
        public TimeSpan IdleSpinTimeout { get; } = TimeSpan.FromMilliseconds(300);

        #endregion

        #region Constructors

        public OperationsProcessorBase(ThreadPriority threadPriority, IOperationItemProvider operationProvider)
        {
            OperationProvider = operationProvider;

            ThreadPriority = threadPriority;
            _isWorkAvailable = new ManualResetEventSlim();

            // Subscribing here means the first queued item can start the worker thread lazily,
            // with no thread existing before then.
            OperationProvider.NextItemAvailable += OnNewOperationAvailable;            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only requests the stop; the worker leaves its loop on its next cancellation check, after
        /// at most one idle timeout.
        /// </summary>
        public virtual void StopAndTerminate()
        {
            _stopThreadTokenSource?.Cancel();
        }

        /// <summary>
        /// Terminates threads and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Unsubscribes first, so a late NextItemAvailable cannot restart the thread while
                // it is being stopped.
                OperationProvider.NextItemAvailable -= OnNewOperationAvailable;

                StopAndTerminate();
                // Wakes a worker blocked in Wait, so it sees the cancellation straight away rather
                // than after the idle timeout.
                WakeUpQueueRunner();
            }

            _disposed = true;
        }

        protected virtual void OnAllOperationsFinished()
        {

        }

        protected virtual void OnOperationExecutionStarted()
        {

        }

        protected virtual void OnNewOperationAvailable()
        {
            // A worker that has stopped, is stopping or never started is replaced with a fresh
            // thread and a fresh cancellation source.
            lock (_threadLock)
            {
                if (!IsAlive || _stopThreadTokenSource.IsCancellationRequested)
                    StartThread();
            }

            WakeUpQueueRunner();
        }

        /// <summary>
        /// Creates the token source before the thread, because RunQueue reads it as soon as it
        /// starts.
        /// </summary>
        protected void StartThread()
        {
            _stopThreadTokenSource = new CancellationTokenSource();
            CreateThread();
        }

        private void WakeUpQueueRunner()
        {
            _isWorkAvailable?.Set();
        }

        /// <summary>
        /// Creates the thread for the object queue and starts it.
        /// </summary>
        private void CreateThread()
        {
            // Cleared first, so IsAlive reports false until the new thread has actually been
            // started.
            _thread = null;
            CancellationToken token = _stopThreadTokenSource.Token;
            Thread thread = new Thread(() => { _runQueueToken = token; RunQueue(); })
            {
                IsBackground = true,
                Priority = ThreadPriority
            };

            thread.Start();
            _thread = thread;
        }

        /// <summary>
        /// Lets the work thread loop through all items sequentially until the thread is stopped.
        /// </summary>
        private void RunQueue()
        {
            if (_disposed)
                return;

            while (!_runQueueToken.IsCancellationRequested)
            {
                // Called on every pass, including each idle timeout, not only after a batch of
                // work.
                OnAllOperationsFinished();

                if (_isWorkAvailable.Wait(IdleSpinTimeout))
                {
                    // Reset comes before draining, so an item queued during the drain sets the
                    // event again and is picked up on the next pass.
                    _isWorkAvailable.Reset();

                    // Drains everything available in one wake-up; the disposed check lets the
                    // thread exit between items.
                    while (OperationProvider.TryGetNext(out var operation))
                    {
                        if (_disposed)
                            return;

                        ExecuteOperation(operation);
                    }
                }
            }
        }

        /// <summary>
        /// Converts cancellation and failure into events on the item, so one bad operation cannot
        /// end the worker thread.
        /// </summary>
        private void ExecuteOperation(IOperationItem operation)
        {
            OnOperationExecutionStarted();

            try
            {
                operation.Execute();
            }
            catch (OperationCanceledException)
            {
                operation.RaiseOperationCanceled();
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                operation.RaiseOperationFailed(ex);
            }
        }

        #endregion
    }
}
