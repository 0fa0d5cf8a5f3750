using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Tasks.OperationItems;
using Common.Infrastructure.Common.Collections;
using Priority_Queue;

namespace Common.Core.Tasks
  {
  /// <summary>
  /// Holds one sub-prioritised queue per priority value, plus an id lookup so queued operations can
  /// be re-prioritised by id.
  /// </summary>
  internal class OperationsPool
    {
    private readonly List<int> _priorities;
    private readonly int _prioritiesCount;
    private readonly ConcurrentDictionary<int, SimplePriorityQueue<IOperationItem>> _queues;
    private readonly ConcurrentDictionary<string, IOperationItem> _operationCache;
    private readonly ConcurrentDictionary<int, ConcurrentList<Action>> _workAvailableActions;

    public OperationsPool(IEnumerable<int> priorities)
      {
      // Priorities are sorted ascending, so index 0 is the smallest value.
      var prioritiesList = priorities.ToList();
      prioritiesList.Sort();
      _priorities = prioritiesList;
      _prioritiesCount = _priorities.Count();
      _queues = new ConcurrentDictionary<int, SimplePriorityQueue<IOperationItem>>();
      _operationCache = new ConcurrentDictionary<string, IOperationItem>();
      _workAvailableActions = new ConcurrentDictionary<int, ConcurrentList<Action>>();

      InitQueues();
      }

    #region Public methods

    /// <summary>
    /// Subscribes to new operation for exact priority queue.
    /// </summary>
    /// <param name="priority">Operation priority.</param>
    /// <param name="workAvailable">Event for operation available.</param>
    public void Subscribe(int priority, Action workAvailable)
      {
      if (workAvailable != null)
        _workAvailableActions[priority].Add(workAvailable);
      }

    /// <summary>
    /// Unsubscribes from new operation events for exact priority queue.
    /// </summary>
    /// <param name="priority">Operation priority.</param>
    /// <param name="workAvailable">Event for operation available.</param>
    public void Unsubscribe(int priority, Action workAvailable)
      {
      if (workAvailable != null)
        _workAvailableActions[priority].Remove(workAvailable);
      }

    /// <summary>
    /// Adds exact operation to corresponding priority queue.
    /// </summary>
    /// <param name="operation">Operation.</param>
    /// <param name="subPriority">SubPriority </param>
    public void Enqueue(IOperationItem operation, float subPriority)
      {
      if (operation == null)
        throw new ArgumentNullException(nameof(operation));

      // Only the first operation with a given id is cached. A later one with the same id stays
      // queued but cannot be reached by id.
      _queues[operation.Priority].Enqueue(operation, subPriority);
      if (!string.IsNullOrEmpty(operation.Id))
        _operationCache.TryAdd(operation.Id, operation);

      // Handlers run synchronously on the enqueuing thread.
      RaiseWorkAvailable(operation.Priority);
      }

    /// <summary>
    /// Tries dequeue operation.
    /// </summary>
    /// <param name="operation">Operation.</param>
    /// <param name="priority">Pass priority to take operation only from exact queue.</param>
    /// <param name="useFreeThreadsWithHigherPriorities">Pass 'true' to process operations with higher priorities.</param>
    /// <returns>Operation is present.</returns>
    public bool TryDequeue(out IOperationItem operation, int priority = -1,
                           bool useFreeThreadsWithHigherPriorities = false)
      {
      // Gives -1 when priority is not in the list, which makes the indexer below throw.
      var priorityIndex = priority >= 0 ? _priorities.IndexOf(priority) : 0;

      if (useFreeThreadsWithHigherPriorities)
        {
        // Scans from the given priority up to and including the last, highest priority value.
        // For priorities {0, 1, 2} starting at 0, queues 0, 1 and 2 are tried.
        for (var i = priorityIndex; i < _prioritiesCount; i++)
          {
          if (TryDequeOperation(out operation, _priorities[i]))
            {
            return true;
            }
          }
        }
      else
        {
        // With the default priority of -1 the dictionary lookup throws KeyNotFoundException.
        return TryDequeOperation(out operation, priority);
        }

      operation = null;
      return false;
      }

    public bool ChangeSubPriority(string operationID, float newSubPriority)
      {
      if (string.IsNullOrEmpty(operationID))
        throw new ArgumentException("Operation key should be present in order to change priority", nameof(operationID));

      if (_operationCache.TryGetValue(operationID, out var operation) && operation != null)
        {
        // Returns false when the cached operation is no longer in its queue.
        return _queues[operation.Priority].TryUpdatePriority(operation, newSubPriority);
        }

      return false;
      }

    public bool ChangeSubPriority(IOperationItem operation, float newSubPriority)
      {
      if (operation == null)
        {
        throw new ArgumentNullException(nameof(operation));
        }

      return _queues[operation.Priority].TryUpdatePriority(operation, newSubPriority);
      }
    /// <summary>
    /// Returns whether exact queue is empty.
    /// </summary>
    /// <param name="priority">Queue priority to check.</param>
    public bool IsEmpty(int priority)
      {
      return _queues[priority].Count == 0;
      }

    /// <summary>
    /// Removes all operations in exact queue.
    /// </summary>
    /// <param name="priority">Queue priority to clear.</param>
    public void ClearQueue(int priority)
      {
      _queues[priority].Clear();
      }

    /// <summary>
    /// Removes all operations in pool.
    /// </summary>
    public void ClearPool()
      {
      // The id cache is left as it is, so ChangeSubPriority on a cleared id finds the entry and
      // returns false.
      for (var i = 0; i < _prioritiesCount; i++)
        {
        _queues[_priorities[i]].Clear();
        }
      }

    #endregion // Public methods

    #region Private methods

    private void InitQueues()
      {
      for (var i = 0; i < _prioritiesCount; i++)
        {
        _queues[_priorities[i]] = new SimplePriorityQueue<IOperationItem>();
        _workAvailableActions[_priorities[i]] = new ConcurrentList<Action>();
        }
      }

    private bool TryDequeOperation(out IOperationItem operation, int priority)
      {
      if (_queues[priority].TryDequeue(out operation))
        {
        if (!string.IsNullOrEmpty(operation.Id))
          {
          // Removes the entry by id, which can also drop a different operation that has the same
          // id.
          _operationCache.TryRemove(operation.Id, out _);
          }

        return true;
        }

      return false;
      }

    private void RaiseWorkAvailable(int priority)
      {
      foreach (var action in _workAvailableActions[priority])
        {
        action.Invoke();
        }
      }

    #endregion // Private methods
    }
  }
