/*
 * Provides actions in FIFO order from a ConcurrentQueue. AddTask ignores null, enqueues the action
 * and then raises NextItemAvailable. GetNext returns null when the queue is empty, and TryGetNext
 * reports that as false.
 */
using System;
using System.Collections.Concurrent;
using Common.Core.Interfaces;

namespace Common.Core.Tasks
  {
  public class QueuedTaskProvider : ITaskProvider
    {
    private readonly ConcurrentQueue<Action> _tasksQueue = new ConcurrentQueue<Action>();

    #region ITaskProvider

    public event Action NextItemAvailable;

    public bool IsEmpty => _tasksQueue.IsEmpty;

    public Action GetNext()
      {
      _tasksQueue.TryDequeue(out var operation);
      return operation;
      }

    public bool TryGetNext(out Action operation)
      {
      operation = GetNext();
      return operation != null;
      }

    public void AddTask(Action task)
      {
      if (task == null)
        return;

      _tasksQueue.Enqueue(task);
      NextItemAvailable?.Invoke();
      }

    #endregion // ITaskProvider
    }
  }
