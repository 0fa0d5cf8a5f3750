/*
 * Exposes one priority level of an OperationsPool as an item provider. Items are dequeued from the
 * pool at that priority, and the pool's notification for that priority is passed on as
 * NextItemAvailable.
 */
using System;

namespace Common.Core.Tasks.OperationItems
{
    internal class PooledOperationsProvider : IOperationItemProvider
    {
        #region Events

        /// <summary>
        /// Subscribes to the pool only when the first handler is added and unsubscribes when the
        /// last one is removed, so a provider with no handlers keeps no registration in the pool.
        /// </summary>
        public event Action NextItemAvailable
        {
            add
            {
                if (_nextItemAvailable == null)
                    Subscribe();

                _nextItemAvailable += value;
            }
            remove
            {
                _nextItemAvailable -= value;

                if (_nextItemAvailable == null)
                    Unsubscribe();
            }
        }

        private event Action _nextItemAvailable;

        #endregion

        public bool IsEmpty => _operationsPool.IsEmpty(_priority);

        #region Fields

        private readonly OperationsPool _operationsPool;
        private readonly int _priority;

        #endregion

        #region Constructors

        public PooledOperationsProvider(OperationsPool operationsPool, int priority)
        {
            _operationsPool = operationsPool;
            _priority = priority;
        }

        #endregion

        #region Methods

        public IOperationItem GetNext()
        {
            // The result of TryDequeue is ignored; when nothing is dequeued, the caller gets
            // whatever TryDequeue left in the out value.
            _operationsPool.TryDequeue(out var operation, _priority, false);
            return operation;
        }

        public bool TryGetNext(out IOperationItem operation)
        {
            return _operationsPool.TryDequeue(out operation, _priority, false);
        }

        private void Subscribe()
        {
            _operationsPool.Subscribe(_priority, OnNextItemAvailable);
        }

        private void Unsubscribe()
        {
            _operationsPool.Unsubscribe(_priority, OnNextItemAvailable);
        }

        private void OnNextItemAvailable()
        {
            _nextItemAvailable?.Invoke();
        }

        #endregion
    }
}
