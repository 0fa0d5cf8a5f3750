/*
 * Runs queued operations against a processing manager in batches on a worker loop. The Enqueue
 * methods add to the shared Operations list under QueueLock and set the OperationQueued signal.
 * RunQueue waits on that signal, resets it and calls ExecuteOperations, which empties the list
 * under the lock and runs the batch outside it. Failures are logged and raised through
 * OperationFailed. QueueStopped fires when the loop ends after clean processing has drained the
 * queue.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core
  {
  public class RenderQueueProcessing : QueueProcessing<IProcessingExtended>
    {
    #region Events

    internal event Action QueueStopped;

    internal event Action<Exception> OperationFailed;

    #endregion // Events

    private readonly TimeSpan _idleTimeout = TimeSpan.FromMilliseconds(300);

    #region .ctors

    public RenderQueueProcessing(IProcessingExtended processingManager) : base(processingManager)
      {
      }

    #endregion // .ctors

    #region Base overrides

    public override void Enqueue(Operation<IProcessingExtended> operation)
      {
      // Once clean processing has begun, new operations are dropped silently, and null is ignored.
      if (CleanProcessing || operation == null)
        return;

      lock (QueueLock)
        Operations.Add(operation);

      OperationQueued.Set();
      }

    public Task<T> Enqueue<T>(ProcessingOperationWaitable<T> operation)
      {
      if (CleanProcessing || operation == null)
        {
        // A rejected waitable is canceled, which releases anyone awaiting its task. A null
        // operation yields an already completed task holding default(T).
        operation?.Cancel();

        return operation?.Task ?? Task.FromResult(default(T));
        }

      lock (QueueLock)
        Operations.Add(operation);

      OperationQueued.Set();

      return operation.Task;
      }

    public override void Enqueue(IEnumerable<Operation<IProcessingExtended>> operations)
      {
      if (CleanProcessing || operations == null)
        return;

      lock (QueueLock)
        {
        foreach (var op in operations)
          {
          if (op != null)
            Operations.Add(op);
          }       
        }

      OperationQueued.Set();
      }

    protected override void RunQueue()
      {
      while (true)
        {
        // Wait for queued operations.
        if (OperationQueued.Wait(_idleTimeout))
          {
          // Operation immediately reset this signal.
          OperationQueued.Reset();

          ExecuteOperations();

          // The exit check runs only after a signalled batch and only when no operations remain. A
          // timed-out wait just loops again.
          if (CleanProcessing && OperationsCount == 0)
            break;
          }
        }

      QueueStopped?.Invoke();
      }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    protected override void ExecuteOperations()
      {
      try
        {
        // operations to execute this time.
        var opList = new List<Operation<IProcessingExtended>>();

        // candidates to render operations per setting.
        var renderOps = new Dictionary<RenderSetting, RenderOperation>();

        // Clear queue and move all operations in opList.
        lock (QueueLock)
          {
          foreach (var oper in this.Operations)
            {
            var renderOp = oper as RenderOperation;
            if (renderOp != null && !CleanProcessing)
              {
              var setting = renderOp.RenderSetting;

              if (!renderOps.ContainsKey(setting))
                renderOps.Add(setting, renderOp);
              else
                {
                var prevOp = renderOps[setting];

                // If the held candidate's setting is abortable, it is removed from the batch,
                // aborted and replaced by the newer operation. Otherwise both run and the older
                // one stays the candidate. Example: A, B and C share one abortable setting; A is
                // replaced by B and B by C, so only C runs. During clean processing no coalescing
                // happens and every operation runs.
                if (prevOp.RenderSetting.GetIsRenderAbortable())
                  {
                  opList.Remove(prevOp);
                  renderOps[setting] = renderOp;
                  prevOp.Abort();
                  }
                }
              }

            opList.Add(oper);
            }

          // Clearing inside the lock means operations enqueued while this batch executes wait for
          // the next pass.
          this.Operations.Clear();
          }

        // Execute.
        foreach (var oper in opList)
          {
          // A failing operation is reported and the rest of the batch still runs.
          try
            {
            // A cancellation is swallowed without logging. Any other exception is logged and
            // raised synchronously through OperationFailed, and the rest of the batch still runs.
            oper.Execute(this.ProcessingManager);
            }
          catch (OperationCanceledException)
            {
            // Do nothing.
            }
          catch (Exception exception)
            {
            Log.Warning(exception);

            OperationFailed?.Invoke(exception);
            }
          }
        }
      catch (OperationCanceledException)
        {
        // Do nothing.
        }
      catch (Exception exception)
        {
        Log.Warning(exception);

        OperationFailed?.Invoke(exception);
        }
      }

    public void Dispose()
      {
      Dispose(true);
      }

    protected override void Dispose(bool disposing)
      {
      base.Dispose(disposing);

      if (disposing)
        {
        this.OperationFailed = null;
        this.QueueStopped = null;
        }
      }
    #endregion // Base overrides
    }
  }
