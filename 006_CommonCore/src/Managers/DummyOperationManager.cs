/*
 * No-op implementation of both the operation manager and the operation factory. CreateOperation
 * returns null, ExecuteAsync returns an already completed task, CanUndo and CanRedo always report
 * true, and every other member does nothing. This class never raises StepAdded.
 */
using Common.Core.Interfaces;
using System.Threading.Tasks;

namespace Common.Core.Managers
{
    public class DummyOperationManager : IOperationManager, IOperationFactory
    {
        public event System.Action<(System.Action Execute, System.Action Unexecute)> StepAdded;

        public IRevertibleOperation<TDTO, TManager> CreateOperation<TOperation, TDTO, TManager>(IStatefullObject<TDTO> target, IMemento<TDTO> state, TManager manager) where TOperation : IRevertibleOperation<TDTO, TManager>, new()
        {
            return null;
        }

        public void Add<D, M>(IRevertibleOperation<D, M> operation, IMemento memento)
        {
        }

        public Task ExecuteAsync<D, M>(IRevertibleOperation<D, M> operation)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Both checks report true while Undo and Redo change nothing, so an undo or redo request
        /// passes the check and then has no effect.
        /// </summary>
        public bool CanUndo() => true;

        public bool CanRedo() => true;

        public void Undo(bool doClearRedoStack = false)
        {
        }

        public void Redo()
        {
        }

        public void Clear()
        {
        }

        public void Remove<T>(T obj) where T : IStatefullObject
        {
        }

        public void StartLocalHistory()
        {
        }

        public void FinishLocalHistory(bool mergeLocal)
        {
        }
    }
}
