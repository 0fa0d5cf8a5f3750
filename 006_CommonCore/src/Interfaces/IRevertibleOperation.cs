/*
 * Revertible operations are set up by chaining: SetTarget, SetState and ContinueWith each return
 * an operation, so calls chain before ExecuteAsync yields a result.
 */
using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
    public interface IRevertibleOperation
    {
        IRevertibleOperation SetTarget(IStatefullObject target);
        IRevertibleOperation SetState(IMemento state);
        Task<IRevertibleOperationResult> ExecuteAsync();
        IRevertibleOperation ContinueWith(IRevertibleOperation operation);
        IStatefullObject GetTarget();
    }

    public interface IRevertibleOperation<TDTO, TManager> : IRevertibleOperation
    {
        /// <summary>
        /// The generic form re-declares these with new, taking a typed target and memento and
        /// returning the generic type so a chain keeps its types.
        /// </summary>
        new IRevertibleOperation<TDTO, TManager> SetTarget(IStatefullObject<TDTO> target);
        new IRevertibleOperation<TDTO, TManager> SetState(IMemento<TDTO> state);
        IRevertibleOperation<TDTO, TManager> SetManager(TManager manager);
    }
}
