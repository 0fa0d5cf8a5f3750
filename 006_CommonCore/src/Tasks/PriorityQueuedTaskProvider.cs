/*
 * Adapts a LinkedPriorityQueue of actions to the task provider interface, mapping SubPriorityEnum
 * to queue levels. AddTask returns the queue node, which the caller passes back to CancelTask or
 * SetTaskPriority. GetNext and TryGetNext take from the lowest level index first.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Tasks.OperationItems;
using Common.Infrastructure.Enums;

namespace Common.Core.Tasks
  {
  public class PriorityQueuedTaskProvider : ITaskProvider
    {
    private readonly LinkedPriorityQueue<Action> _priorityQueue;

    public PriorityQueuedTaskProvider(int prioritiesCount)
      {
      _priorityQueue = new LinkedPriorityQueue<Action>(prioritiesCount);
      }

    private int ConvertPriority(SubPriorityEnum priority)
      {
      // Min maps to 0, Normal to 1 and Max to 2, so with the queue's ascending scan Min tasks are
      // taken before Max tasks. Any other value maps to -1, which the queue rejects with
      // ArgumentOutOfRangeException.
      switch (priority)
        {
        case SubPriorityEnum.Min:
          return 0;
        case SubPriorityEnum.Normal:
          return 1;
        case SubPriorityEnum.Max:
          return 2;
        default:
          return -1;
        }
      }

    #region IItemsProvider

    public event Action NextItemAvailable;
    public bool IsEmpty => _priorityQueue.GetIsEmpty();

    public Action GetNext()
      {
      return _priorityQueue.Dequeue()?.ItemData;
      }

    public bool TryGetNext(out Action operation)
      {
      operation = _priorityQueue.Dequeue()?.ItemData;
      return operation != null;
      }

    #endregion // IItemsProvider

    #region ITaskProvider

    public LinkedListNode<PriorityQueueItem<Action>> AddTask(Action task, SubPriorityEnum priority)
      {
      if (task == null)
        return null;

      var item = new PriorityQueueItem<Action>(ConvertPriority(priority), task);
      var cancellationToken = _priorityQueue.Enqueue(item);
      // This is raised after the item is in the queue, on the caller's thread, so a listener can
      // dequeue the item at once.
      NextItemAvailable?.Invoke();
      return cancellationToken;
      }

    public void CancelTask(LinkedListNode<PriorityQueueItem<Action>> wrappedTask)
      {
      if (wrappedTask == null)
        return;

      _priorityQueue.Remove(wrappedTask);
      }

    public bool SetTaskPriority(LinkedListNode<PriorityQueueItem<Action>> wrappedTask, SubPriorityEnum priority)
      {
      if (wrappedTask == null)
        return false;

      var updated = _priorityQueue.UpdatePriority(wrappedTask, ConvertPriority(priority));
      return updated;
      }

    #endregion // ITaskProvider
    }
  }
