using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;

namespace Common.Core.Operations
{
    /// <summary>
    /// Operation like a virtual pause. This means that all operations after pause will be executed after it. 
    /// Pause it is specialized operation that work in other window in term of OperationFork
    /// </summary>
    public class PauseOperation : PauseOperation<bool>
    {
        /// <summary>
        /// The action returns no value, so it is wrapped into a function that always yields true.
        /// </summary>
        public PauseOperation(Action<IProcessingExtended> action) : base(action.ToFunc(true))
        {}
    }
}
