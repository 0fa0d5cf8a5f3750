/*
 * Runs operations on its own thread and shuts itself down after sitting idle. When all operations
 * finish, a StableTimer is armed for idleTimeout. Starting a new operation disarms it, and if it
 * fires, StopAndTerminate runs on the timer's thread.
 */
using System;
using System.Threading;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Tasks.Processors
  {
  public class NonResidentOperationsProcessor : OperationsProcessorBase
    {
    private readonly StableTimer _idleTimer;

    #region .ctors

    public NonResidentOperationsProcessor(ThreadPriority threadPriority,
                                          IOperationItemProvider operationProvider, TimeSpan idleTimeout)
      : base(threadPriority, operationProvider)
      {
      // The timer is created before StartThread, so the base callbacks can use it from the first
      // operation onward.
      _idleTimer = new StableTimer(idleTimeout, IdleTimerTick);
      StartThread();
      }

    #endregion // .ctors

    #region Base overrides

    public override void StopAndTerminate()
      {
      base.StopAndTerminate();

      _idleTimer.Stop();
      }

    protected override void OnAllOperationsFinished()
      {
      _idleTimer.Start();
      }

    protected override void OnOperationExecutionStarted()
      {
      _idleTimer.Stop();
      }
    #endregion // Base overrides

    #region Private methods

    private void IdleTimerTick()
      {
      StopAndTerminate();
      }

    #endregion // Private methods
    }
  }
