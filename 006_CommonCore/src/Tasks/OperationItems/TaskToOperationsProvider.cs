/*
 * Turns tasks from an ITaskProvider into operation items with one fixed priority, passing the task
 * provider's availability notice on as NextItemAvailable.
 */
using Common.Core.Interfaces;
using System;

namespace Common.Core.Tasks.OperationItems
{
    public class TaskToOperationsProvider : IOperationItemProvider
    {
        #region Events

        public event Action NextItemAvailable;

        #endregion

        #region Properties

        public bool IsEmpty { get; }

        #endregion

        #region Fields

        private readonly ITaskProvider _taskProvider;
        private readonly int _taskPriority;

        #endregion

        #region Constructors

        public TaskToOperationsProvider(ITaskProvider taskProvider, int taskPriority)
        {
            _taskProvider = taskProvider;
            // Subscribed in the constructor, so notices are forwarded as soon as the object
            // exists.
            _taskProvider.NextItemAvailable += OnNextTaskAvailable;
            _taskPriority = taskPriority;
        }

        #endregion

        #region Methods

        public IOperationItem GetNext()
        {
            // Each call takes the next task from the provider and builds an operation from it
            // through OperationFactory.
            return OperationFactory.Create(_taskProvider.GetNext(), _taskPriority);
        }

        public bool TryGetNext(out IOperationItem operation)
        {
            operation = OperationFactory.Create(_taskProvider.GetNext(), _taskPriority);
            // Reports success only when OperationFactory returned an item.
            return operation != null;
        }

        private void OnNextTaskAvailable()
        {
            NextItemAvailable?.Invoke();
        }

        #endregion
    }
}
