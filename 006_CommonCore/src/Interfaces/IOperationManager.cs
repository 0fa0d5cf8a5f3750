using System.Threading.Tasks;

namespace Common.Core.Interfaces {
    /// <summary>
    /// Undo/redo history of revertible operations, which also creates them.
    /// </summary>
    public interface IOperationManager : IOperationFactory {
        /// <summary>
        /// Raised for each step added, with the redo and undo of that step.
        /// </summary>
        event System.Action<(System.Action Execute, System.Action Unexecute)> StepAdded;
        void Add<D, M>(IRevertibleOperation<D, M> operation, IMemento memento);
        Task ExecuteAsync<D, M>(IRevertibleOperation<D, M> operation);
        bool CanUndo();
        bool CanRedo();
        /// <summary>
        /// doClearRedoStack chooses whether the redo steps are dropped after this undo.
        /// </summary>
        void Undo(bool doClearRedoStack = false);
        void Redo();
        void Clear();
        void Remove<T>(T obj) where T : IStatefullObject;
        void StartLocalHistory();
        /// <summary>
        /// Ends a local history; mergeLocal picks whether its steps are merged into the main
        /// history.
        /// </summary>
        void FinishLocalHistory(bool mergeLocal);
    }
}
