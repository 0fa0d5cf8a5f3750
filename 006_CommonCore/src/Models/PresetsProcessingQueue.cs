/*
 * Runs preview generation for presets on one lazily started background thread.
 * GetPreviewImageAsync wraps each request in a PresetUpdateOperation, queues it and signals a
 * ManualResetEventSlim; the first request starts the worker thread. The worker hands each
 * operation to one PresetProcessingData entry that is idle and has a document, scheduling the
 * preview on the task manager at low priority. A second queue releases entries: a pause operation
 * on the entry's document stops its processing and detaches the document, and entries still busy
 * are retried on later passes. Dispose cancels the worker's token and wakes it so the loop can
 * end.
 */
using Common.Core.DataModels;
using Common.Core.Extensions;
using Common.Core.Interfaces;
using Common.Core.Models.Presets;
using Common.Core.Operations;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace Common.Core.Models
{
    /// <summary>
    /// Class defining the queue for generating previews in presets. It is a background queue that dynamically updates when 
    /// the values for presets change.
    /// </summary>
    public class PresetsProcessingQueue : IDisposable
    {
        /// <summary>
        /// Not readonly because CleanQueue swaps in a new queue; the worker reads this field on
        /// every dequeue, so it follows the swap.
        /// </summary>
        private ConcurrentQueue<PresetUpdateOperation> _processingQueue;
        private readonly ConcurrentQueue<PresetProcessingData> _cleanDocumentQueue;
        /// <summary>
        /// Replaced wholesale by SetPresetProcessingData and never modified in place here;
        /// GeneratePreset iterates whichever list is current when each pass begins.
        /// </summary>
        private List<PresetProcessingData> _presetProcessingData = new List<PresetProcessingData>();
        /// <summary>
        /// Touched only from the worker thread (RunQueue and CleanDocuments), so it is a plain
        /// list.
        /// </summary>
        private readonly List<PresetProcessingData> _cantCleanProcessingData;
        private readonly ManualResetEventSlim _isWorkAvailable;
        private readonly IPresetProcessingModel _presetProcessingModel;
        private CancellationTokenSource _stopThreadTokenSource;
        private readonly ITaskManager _taskManager;
        private Thread _thread;
        private volatile bool _disposed;

        /// <summary>
        /// Wait time for the next task before the background queue checks again whether it should stop.
        /// </summary>
        public TimeSpan IdleSpinTimeout { get; } = TimeSpan.FromMilliseconds(300);
        /// <summary>
        /// Indicates if the thread that waits for the tasks to arrive is alive.
        /// </summary>
        public bool IsAlive => _thread != null && _thread.IsAlive;

        /// <summary>
        /// Constructs the background queue class using the injected task manager and task processing model. Task manager is used for sending the 
        /// individual preview generation tasks in the asynchronous manner. Task processing model is model used for the preview generation.
        /// </summary>
        /// <param name="taskManager">Task manager class instance.</param>
        /// <param name="presetProcessingModel">Task processing model instance.</param>
        [InjectionConstructor]
        public PresetsProcessingQueue(
            ITaskManager taskManager,
            IPresetProcessingModel presetProcessingModel)
        {
            // Both dependencies are required; a null argument fails construction.
            _taskManager = taskManager.OrThrowIfNull(nameof(taskManager));
            _processingQueue = new ConcurrentQueue<PresetUpdateOperation>();
            _cleanDocumentQueue = new ConcurrentQueue<PresetProcessingData>();
            _isWorkAvailable = new ManualResetEventSlim();
            _cantCleanProcessingData = new List<PresetProcessingData>();
            _presetProcessingModel = presetProcessingModel.OrThrowIfNull(nameof(presetProcessingModel));
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The returned task comes from the operation itself, so callers await the result of
        /// whichever entry later takes the operation.
        /// </summary>
        internal Task<PresetUpdateResult> GetPreviewImageAsync(PresetUpdateDTO updateData)
        {
            PresetUpdateOperation presetOperation = new PresetUpdateOperation(updateData);
            try
            {
                Enqueue(presetOperation);
            }
            catch(OperationCanceledException)
            { }
            return presetOperation.GetTask();
        }

        internal Task<PresetUpdateResult> GetPreviewAsync(PresetUpdateOperation presetOperation, PresetProcessingData data)
        {
            return data.GetPreviewAsync(_presetProcessingModel, presetOperation);
        }

        internal Task<PresetUpdateResult> GetPreviewAsync(PresetUpdateDTO updateDTO, PresetProcessingData presetProcessingData)
        {
            return presetProcessingData.GetPreviewAsync(_presetProcessingModel, updateDTO);
        }

        /// <summary>
        /// Does not signal the worker, so these entries wait until the next pass triggered by a
        /// preview request or Dispose.
        /// </summary>
        internal void EnqueueCleanDocuments(List<PresetProcessingData> presetProcessingData)
        {
            foreach (var data in presetProcessingData)
                _cleanDocumentQueue.Enqueue(data);
        }

        private void Enqueue(PresetUpdateOperation updateData)
        {
            _processingQueue.Enqueue(updateData);
            OnNewOperationAvailable();
        }

        /// <summary>
        /// Method that disposes the current class.
        /// </summary>
        /// <param name="disposing">True when called from <see cref="Dispose()"/>.</param>
        protected void Dispose(bool disposing)
        {
            // Repeated Dispose calls return early here.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                StopAndTerminate();
                // Wakes the worker so it leaves Wait at once instead of after IdleSpinTimeout,
                // then sees the cancelled token at the loop check.
                WakeUpQueueRunner();
            }

            _disposed = true;
        }

        /// <summary>
        /// Method fired when the new task is received. This method starts the background thread that handle the queue 
        /// of generating the previews.
        /// </summary>
        protected void OnNewOperationAvailable()
        {
            // Starts a new thread only when none is running, giving at most one worker at a time;
            // a fresh token source is created each start.
            if (!IsAlive)
            {
                StartThread();
            }

            WakeUpQueueRunner();
        }
        
        /// <summary>
        /// Method that starts a new background thread for the task queue.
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

        internal void CleanQueue()
        {
            // Pending operations left in the replaced queue are no longer dequeued by the worker.
            var previousQueue = _processingQueue;
            Interlocked.CompareExchange(ref _processingQueue, new ConcurrentQueue<PresetUpdateOperation>(), previousQueue);
        }

        internal void SetPresetProcessingData(List<PresetProcessingData> presetProcessingData)
        {
            var prevPresetProcessingData = _presetProcessingData;
            // Copies the caller's list, so later changes to it do not affect the entries used by
            // GeneratePreset.
            Interlocked.CompareExchange(ref _presetProcessingData, new List<PresetProcessingData>(presetProcessingData), prevPresetProcessingData);
        }

        private void CreateThread()
        {
            _thread = null;
            // A background thread does not keep the process alive on shutdown.
            Thread tempThread = new Thread(RunQueue)
            {
                IsBackground = true,
                Priority = ThreadPriority.Normal
            };

            tempThread.Start();
            // Assigned after Start, so IsAlive reports false until this line runs.
            _thread = tempThread;
        }

        private void RunQueue()
        {
            if (_disposed)
            {
                return;
            }

            while (!_stopThreadTokenSource.Token.IsCancellationRequested)
            {
                // Entries that were busy on the last pass go back into the clean queue before
                // waiting. Those re-queued entries are only drained after the next signal, because
                // a timed-out wait skips the draining.
                _cantCleanProcessingData.ForEach(data => _cleanDocumentQueue.Enqueue(data));
                _cantCleanProcessingData.Clear();

                // The timeout lets the loop recheck cancellation about every 300 ms even when no
                // signal arrives.
                if (!_isWorkAvailable.Wait(IdleSpinTimeout))
                {
                    continue;
                }

                // Reset happens before draining, so a Set from a request that arrives mid-drain is
                // kept and triggers another pass.
                _isWorkAvailable.Reset();
                
                while (_processingQueue.TryDequeue(out var presetOperation))
                {
                    GeneratePreset(presetOperation);
                }
                
                while (_cleanDocumentQueue.TryDequeue(out var data))
                {
                    CleanDocuments(data);
                }
            }
        }

        private void CleanDocuments(PresetProcessingData data)
        {
            // A busy entry cannot be released yet. An idle one is marked processing inside the
            // pause operation, so GeneratePreset never picks it again.
            if (!data.IsProcessing)
            {
                var stopProcessingOperation = new PauseOperation<bool>(_ =>
                {
                    data.Document?.ProcessingManager?.StopProcessings();
                    data.Document = null;
                    data.IsProcessing = true;
                    return true;
                });
                // When the entry has no document, nothing is enqueued and the entry stays as it
                // is.
                data.Document?.ProcessingManager?.EnqueueOperationMain(stopProcessingOperation);
            }
            else
                _cantCleanProcessingData.Add(data);
        }

        private void GeneratePreset(PresetUpdateOperation presetOperation)
        {
            bool isUpdated = false;
            // Retries the whole list until one entry accepts the operation or it is cancelled.
            // Example: with three entries where the first two are processing and the third is idle
            // with a document, the third is marked and scheduled. If all three are busy, the
            // foreach ends with isUpdated false and the scan repeats.
            while (!isUpdated)
            {
                if (presetOperation.IsCanceled || _presetProcessingData == null)
                    return;

                foreach (var data in _presetProcessingData)
                {
                    // The check of IsProcessing and Document and the set of IsProcessing happen
                    // under the entry's own lock.
                    lock (data)
                    {
                        if (!data.IsProcessing && data.Document != null)
                        {
                            if (_disposed)
                            {
                                return;
                            }
                            data.IsProcessing = true;
                            _taskManager.Schedule(async () => await GetPreviewAsync(presetOperation, data), PriorityEnum.Low, SubPriorityEnum.Lowest);
                            // Each operation is given to exactly one entry; the break ends the
                            // scan.
                            isUpdated = true;
                            break;
                        }
                    }
                }
            }
        }

        private void StopAndTerminate()
        {
            // Null when the thread was never started, so Dispose then cancels nothing.
            _stopThreadTokenSource?.Cancel();
        }
    }
}
