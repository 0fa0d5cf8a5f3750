/*
 * Holds at most one pending action. SetNextTask replaces any action not yet taken and then raises
 * NextItemAvailable. GetNext swaps the slot to null atomically, so only one caller receives a
 * given action.
 */
using System;
using System.Threading;
using Common.Core.Interfaces;

namespace Common.Core.Tasks
  {
  public class SingleTaskProvider : ITaskProvider
    {
    private Action _nextTask;

    #region ITaskProvider

    public event Action NextItemAvailable;

    public bool IsEmpty => _nextTask == null;

    public Action GetNext()
      {
      return Interlocked.Exchange(ref _nextTask, null);
      }

    public bool TryGetNext(out Action operation)
      {
      operation = GetNext();
      return operation != null;
      }

    public void SetNextTask(Action task)
      {
      if (task == null)
        return;

      Interlocked.Exchange(ref _nextTask, task);
      NextItemAvailable?.Invoke();
      }

    #endregion // ITaskProvider
    }
  }
