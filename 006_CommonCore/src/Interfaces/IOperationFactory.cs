/*
 * Builds a revertible operation from target, state memento and manager; the new() constraint lets
 * implementations construct TOperation directly.
 */
namespace Common.Core.Interfaces {
    public interface IOperationFactory {
        IRevertibleOperation<TDTO, TManager> CreateOperation<TOperation, TDTO, TManager>(IStatefullObject<TDTO> target, IMemento<TDTO> state, TManager manager)
            where TOperation : IRevertibleOperation<TDTO, TManager>, new();
    }
}
