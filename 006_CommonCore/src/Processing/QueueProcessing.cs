/*
 * Runs queued operations in batches on one long-running background task that the constructor
 * starts. Enqueue appends under QueueLock and sets OperationQueued. RunQueue waits on that event
 * and resets it, then ExecuteOperations takes the whole list and runs each operation against
 * ProcessingManager outside the lock. StopProcessing sets CleanProcessing and signals the event so
 * the loop wakes and exits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Processing
{
    public class QueueProcessing<T> : IDisposable
    {
        /// <summary>
        /// Passed to every Operation&lt;T&gt;.Execute call; the queue itself never uses it.
        /// </summary>
        protected T ProcessingManager { get; }

        /// <summary>
        /// The set of operations that have been queued to execute.
        /// </summary>
        protected List<Operation<T>> Operations { get; private set; }

        /// <summary>
        /// Used to indicate whether the queue is empty.
        /// </summary>
        protected ManualResetEventSlim OperationQueued { get; private set; }

        /// <summary>
        /// Used to lock the shared Operation collection.
        /// </summary>
        protected object QueueLock { get; private set; }

        /// <summary>
        /// Indicates whether the queue has been cleaned for removal. If true, don't add any more items.
        /// </summary>
        protected bool CleanProcessing { get; private set; }

        public int OperationsCount
        {
            get
            {
                lock (QueueLock)
                {
                    return Operations.Count;
                }
            }
        }
        
        public QueueProcessing(T processingManager)
        {
            ProcessingManager = processingManager;
            Init();
        }

        /// <summary>
        /// Stops the queue processing.
        /// </summary>
        public void StopProcessing()
        {
            CleanProcessing = true;
            OperationQueued.Set();
        }

        public virtual void Enqueue(Operation<T> operation)
        {
            lock (QueueLock)
            {
                Operations.Add(operation);
            }

            // Set after the lock is released; a manual-reset event stays signalled until RunQueue
            // resets it, so several Enqueue calls made before the loop wakes are handled in one
            // pass.
            OperationQueued.Set();
        }

        public virtual void Enqueue(IEnumerable<Operation<T>> operations)
        {
            lock (QueueLock)
            {
                foreach (var operation in operations)
                {
                    Operations.Add(operation);
                }
            }

            OperationQueued.Set();
        }

        private void Init()
        {
            QueueLock = new object();
            CleanProcessing = false;
            Operations = new List<Operation<T>>();
            OperationQueued = new ManualResetEventSlim();
            Task.Factory.StartNew(RunQueue, TaskCreationOptions.LongRunning);
        }

        protected virtual void RunQueue()
        {
            while (!CleanProcessing)
            {
                OperationQueued.Wait();

                // Checked again after waking because StopProcessing signals the same event; the
                // loop then exits without running whatever is still queued.
                if (CleanProcessing)
                {
                    return;
                }

                // Reset comes before draining, so an Enqueue that lands during ExecuteOperations
                // sets the event again and the loop makes another pass instead of missing it.
                OperationQueued.Reset();
                ExecuteOperations();
            }
        }

        protected virtual void ExecuteOperations()
        {
            List<Operation<T>> operations;

            lock (QueueLock)
            {
                // Copying and clearing under the lock lets the operations run without holding it,
                // so Enqueue never waits on a slow operation.
                operations = Operations.ToList();
                Operations.Clear();
            }

            foreach (var operation in operations)
            {
                try
                {
                    operation.Execute(ProcessingManager);
                }
                catch (Exception ex)
                {
                    // A failing operation is logged and the rest of the batch still runs.
                    Log.Warning(ex);
                }
            }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Pending operations are dropped before the stop, so none of them runs.
            Operations.Clear();
            StopProcessing();
        }

        #endregion IDisposable
    }
}
