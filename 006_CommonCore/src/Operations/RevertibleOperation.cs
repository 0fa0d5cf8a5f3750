using Common.Core.Interfaces;
using Common.Core.Models.State;
using System;
using System.Threading.Tasks;

namespace Common.Core.Operations
{
    public abstract class RevertibleOperation<TDTO, TManager> : IRevertibleOperation<TDTO, TManager>, IRevertibleOperation
    {
        private IRevertibleOperation _continuationOperation;
        private IMemento<TDTO> _state;
        private IStatefullObject<TDTO> _target;

        private TManager _manager;

        protected abstract Task<IMemento> ExecuteOperationAsync(IStatefullObject<TDTO> target, IMemento<TDTO> memento, TManager manager);


        public virtual async Task<IRevertibleOperationResult> ExecuteAsync()
        {
            // This operation runs first, then the continuation chain; both awaits use
            // ConfigureAwait(false).
            var result = new RevertibleOperationResult(this, await ExecuteOperationAsync(_target, _state, _manager).ConfigureAwait(false));

            if (_continuationOperation != null)
            {
                var innerResult = await _continuationOperation.ExecuteAsync().ConfigureAwait(false);
                // If the continuation returns a result, it is returned with this result attached
                // at the end of its PartResult chain; a null result falls back to this one.
                if (innerResult != null)
                {
                    IRevertibleOperationResult tail = innerResult;
                    while (tail.PartResult != null)
                    {
                        tail = tail.PartResult;
                    }
                    tail.PartResult = result;
                    return innerResult;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Sets the target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        public IRevertibleOperation<TDTO, TManager> SetTarget(IStatefullObject<TDTO> target)
        {
            _target = target;
            return this;
        }

        /// <summary>
        /// Sets the state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns></returns>
        public IRevertibleOperation<TDTO, TManager> SetState(IMemento<TDTO> state)
        {
            _state = state;
            return this;
        }

        /// <summary>
        /// Sets the target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        public IRevertibleOperation SetTarget(IStatefullObject target)
        {
            // The non-generic setter accepts only targets of the matching DTO type, and throws
            // ArgumentException otherwise.
            var targetDto = target as IStatefullObject<TDTO>;

            if (targetDto == null)
            {
                throw new ArgumentException(nameof(target));
            }

            _target = targetDto;
            
            return this;
        }

        /// <summary>
        /// Sets the state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns></returns>
        public IRevertibleOperation SetState(IMemento state)
        {
            // The state must be a memento of TDTO, or ArgumentException is thrown.
            var stateDto = state as IMemento<TDTO>;

            if (stateDto == null)
            {
                throw new ArgumentException(nameof(state));
            }

            _state = stateDto;
            return this;
        }

        /// <summary>
        /// Continues the with.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns></returns>
        public IRevertibleOperation ContinueWith(IRevertibleOperation operation)
        {
            // A new operation is added at the end of the chain, so continuations run in the order
            // they were added.
            if (_continuationOperation != null)
            {
                _continuationOperation.ContinueWith(operation);
                return this;
            }

            _continuationOperation = operation;
            return this;
        }

        /// <summary>
        /// Sets the manager.
        /// </summary>
        /// <param name="manager"></param>
        public IRevertibleOperation<TDTO, TManager> SetManager(TManager manager)
        {
            _manager = manager;
            return this;
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <returns></returns>
        public IStatefullObject GetTarget()
        {
            return _target;
        }
    }
}
