/*
 * Keeps one FIFO linked list per priority level, each with its own lock, so work on different
 * levels does not block. Enqueue returns the LinkedListNode it inserted, and callers keep it as a
 * handle for Remove and UpdatePriority. Dequeue without an argument scans levels from index 0
 * upward and returns the first item it finds, so lower numbers are served first. A null result
 * means every level was empty.
 */
using System;
using System.Collections.Generic;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Tasks
  {
  public class LinkedPriorityQueue<T>
    {
    private readonly int _prioritiesCount;
    private readonly object[] _itemsQueueLocker;
    private readonly LinkedList<PriorityQueueItem<T>>[] _itemsLists;

    public LinkedPriorityQueue(int prioritiesCount)
      {
      // Valid priorities run from 0 to prioritiesCount - 1; for 3 levels these are 0, 1 and 2.
      if (prioritiesCount <= 0)
        throw new ArgumentException(string.Format("Invalid priorities count {0}", prioritiesCount));

      _prioritiesCount = prioritiesCount;
      _itemsQueueLocker = new object[_prioritiesCount];
      _itemsLists = new LinkedList<PriorityQueueItem<T>>[_prioritiesCount];

      for (var i = 0; i < _prioritiesCount; i++)
        {
        _itemsQueueLocker[i] = new object();
        _itemsLists[i] = new LinkedList<PriorityQueueItem<T>>();
        }
      }

    /// <summary>
    /// Returns true if all queues are empty.
    /// </summary>
    public bool GetIsEmpty()
      {
      // Counts are read without taking the level locks, so the answer can be stale by the time the
      // caller acts on it.
      for (var i = 0; i < _prioritiesCount; i++)
        {
        if (_itemsLists[i].Count > 0)
          return false;
        }

      return true;
      }

    public LinkedListNode<PriorityQueueItem<T>> Enqueue(PriorityQueueItem<T> item)
      {
      var priority = GetValidatedPriority(item);
      var linkedListNode = new LinkedListNode<PriorityQueueItem<T>>(item);

      lock (_itemsQueueLocker[priority])
        InternalEnqueue(priority, linkedListNode);

      return linkedListNode;
      }

    public PriorityQueueItem<T> Dequeue(int priority)
      {
      ValidatePriority(priority);

      lock (_itemsQueueLocker[priority])
        return InternalDequeue(priority);
      }

    public PriorityQueueItem<T> Dequeue()
      {
      PriorityQueueItem<T> item = null;
      for (var i = 0; i < _prioritiesCount; i++)
        {
        // Each level is locked only while it is polled, so an item can arrive in a level that was
        // already scanned.
        lock (_itemsQueueLocker[i])
          item = InternalDequeue(i);

        if (item != null)
          break;
        }

      return item;
      }

    public void Remove(LinkedListNode<PriorityQueueItem<T>> linkedListNode)
      {
      var priority = GetValidatedPriority(linkedListNode?.Value);

      lock (_itemsQueueLocker[priority])
        InternalRemove(priority, linkedListNode);
      }

    public bool UpdatePriority(LinkedListNode<PriorityQueueItem<T>> linkedListNode, int newPriority)
      {
      ValidatePriority(newPriority);
      var priority = GetValidatedPriority(linkedListNode?.Value);
      var isUpdateRequired = false;
      // Nothing moves when the priority is unchanged or the item's IsDataUsed flag is set, and the
      // method then returns false.
      if (priority != newPriority && !linkedListNode.Value.IsDataUsed)
        {
        // Both levels are locked while the node moves, always the lower level first, so concurrent
        // moves in opposite directions take these locks in the same order.
        lock (_itemsQueueLocker[Math.Min(priority, newPriority)])
        lock (_itemsQueueLocker[Math.Max(priority, newPriority)])
          {
          InternalRemove(priority, linkedListNode);
          // The new priority is stored on the item before it is re-enqueued, so later Remove or
          // UpdatePriority calls find the right level and lock.
          linkedListNode.Value.Priority = newPriority;
          InternalEnqueue(newPriority, linkedListNode);
          }

        isUpdateRequired = true;
        }

      return isUpdateRequired;
      }

    private int GetValidatedPriority(PriorityQueueItem<T> item)
      {
      if (item == null)
        throw new ArgumentNullException(nameof(item));

      var priority = item.Priority;
      ValidatePriority(priority);

      return priority;
      }

    private void ValidatePriority(int priority)
      {
      if (priority < 0 || priority >= _prioritiesCount)
        throw new ArgumentOutOfRangeException(nameof(priority), priority,
                                              string.Format("Invalid priority {0}", priority));
      }

    private void InternalEnqueue(int priority, LinkedListNode<PriorityQueueItem<T>> linkedListNode)
      {
      _itemsLists[priority].AddLast(linkedListNode);
      }

    private PriorityQueueItem<T> InternalDequeue(int priority)
      {
      var node = _itemsLists[priority].First;
      if (node != null)
        {
        _itemsLists[priority].RemoveFirst();
        return node.Value;
        }

      return null;
      }

    private void InternalRemove(int priority, LinkedListNode<PriorityQueueItem<T>> linkedListNode)
      {
      var list = _itemsLists[priority];
      // The node is removed only if it still belongs to this level's list. A dequeued or already
      // removed node has a null List, so a repeated Remove does nothing.
      if (ReferenceEquals(linkedListNode.List, list))
        list.Remove(linkedListNode);
      }
    }
  }
