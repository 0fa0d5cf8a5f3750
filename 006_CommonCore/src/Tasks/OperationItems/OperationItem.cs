/*
 * Wraps a piece of work as a Func<T> with an id and a priority; an Action is adapted into a Func
 * that returns default(T). Execute runs the work and raises OperationCompleted with its result. It
 * catches nothing, so the cancellation and failure events are raised by the caller through the two
 * Raise methods.
 */
using System;

namespace Common.Core.Tasks.OperationItems
{
    internal class OperationItem<T> : IOperationItem
    {
        #region Properties

        public string Id { get; }

        /// <summary>
        /// Settable inside the assembly, so the priority can change after the item is created.
        /// </summary>
        public int Priority { get; internal set; }

        #endregion

        #region Events

        public event Action<T> OperationCompleted;
        public event Action OperationCanceled;
        public event Action<Exception> OperationFailed;

        #endregion

        #region Fields

        private readonly Func<T> _func;

        #endregion

        #region Constructors

        /// <summary>
        /// Items built without an id get an empty string.
        /// </summary>
        public OperationItem(Action action, int priority)
            : this(ActionToFunc(action), string.Empty, priority)
        {

        }

        public OperationItem(Action action, string id, int priority)
            : this(ActionToFunc(action), id, priority)
        {

        }

        public OperationItem(Func<T> func, int priority)
            : this(func, string.Empty, priority)
        {

        }

        public OperationItem(Func<T> func, string id, int priority)
        {
            _func = func;
            Id = id;
            Priority = priority;
        }

        #endregion

        #region Methods

        public void Execute()
        {
            // If the work throws, the exception leaves Execute and OperationCompleted is not
            // raised.
            T result = _func.Invoke();
            OperationCompleted?.Invoke(result);
        }

        public void RaiseOperationCanceled()
        {
            OperationCanceled?.Invoke();
        }

        public void RaiseOperationFailed(Exception exception)
        {
            OperationFailed?.Invoke(exception);
        }

        private static Func<T> ActionToFunc(Action func)
        {
            return () =>
            {
                func.Invoke();
                return default(T);
            };
        }

        #endregion
    }
}
