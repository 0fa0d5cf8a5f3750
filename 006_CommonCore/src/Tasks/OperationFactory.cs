/*
 * Builds OperationItem instances from an action or a function, with a priority and an optional id.
 * The Awaitable variants also attach a TaskCompletionSource to the item's completion, cancel and
 * failure events. They return its task beside the item, so the caller can enqueue the item and
 * await its outcome. Action-based items use OperationItem<bool>, whose Task<bool> is returned as a
 * plain Task.
 */
using System;
using System.Threading.Tasks;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Tasks
  {
  public static class OperationFactory
    {
    #region Public methods

    public static IOperationItem Create(Action action, int priority)
      {
      // A null action yields a null operation instead of an exception.
      return CreateOperation(action, priority);
      }

    public static IOperationItem Create(string id, Action action, int priority)
      {
      return CreateOperation(id, action, priority);
      }

    public static (IOperationItem Operation, Task Task) CreateAwaitable(Action action, int priority)
      {
      var operation = CreateOperation(action, priority);
      var task = CreateTaskForOperation(operation);
      return (operation, task);
      }

    public static (IOperationItem Operation, Task Task) CreateAwaitable(string id, Action action, int priority)
      {
      var operation = CreateOperation(id, action, priority);
      var task = CreateTaskForOperation(operation);
      return (operation, task);
      }

    public static (IOperationItem Operation, Task<T> Task) CreateAwaitable<T>(Func<T> func, int priority)
      {
      var operation = CreateOperation(func, priority);
      var task = CreateTaskForOperation(operation);
      return (operation, task);
      }

    public static (IOperationItem Operation, Task<T> Task) CreateAwaitable<T>(string id, Func<T> func, int priority)
      {
      var operation = CreateOperation(id, func, priority);
      var task = CreateTaskForOperation(operation);
      return (operation, task);
      }
    #endregion // Public methods

    #region Private methods

    private static OperationItem<bool> CreateOperation(Action action, int priority)
      {
      return action == null ? null : new OperationItem<bool>(action, priority);
      }

    private static OperationItem<bool> CreateOperation(string id, Action action, int priority)
      {
      return action == null ? null : new OperationItem<bool>(action, id, priority);
      }

    private static OperationItem<T> CreateOperation<T>(Func<T> func, int priority)
      {
      return func == null ? null : new OperationItem<T>(func, priority);
      }

    private static OperationItem<T> CreateOperation<T>(string id, Func<T> func, int priority)
      {
      return func == null ? null : new OperationItem<T>(func, id, priority);
      }

    private static Task<T> CreateTaskForOperation<T>(OperationItem<T> operation)
      {
      var tcs = new TaskCompletionSource<T>();
      // The handlers are attached before the operation is handed back, so they are in place before
      // it can be queued and run. Completion sets the result, cancellation marks the task canceled
      // and failure faults it with the reported exception.
      operation.OperationCompleted += res => tcs.TrySetResult(res);
      operation.OperationCanceled += () => tcs.SetCanceled();
      operation.OperationFailed += e => tcs.SetException(e);
      return tcs.Task;
      }
    #endregion // Private methods
    }
  }
