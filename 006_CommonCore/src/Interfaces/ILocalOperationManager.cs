using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Local operation manager interface
    /// </summary>
    public interface ILocalOperationManager
    {
        /// <summary>
        /// Event occurs when step is recording.
        /// </summary>
        event Action StepRecorded;

        /// <summary>
        /// Event occurs when undo/redo executed.
        /// </summary>
        event Action UndoRedoExecuted;

        /// <summary>
        /// Is Executing?
        /// </summary>
        bool IsBusy
        { get; set; }

        /// <summary>
        /// Local history mode.
        /// </summary>
        bool IsLocalHistory
        { get; }

        /// <summary>
        /// Local history launched.
        /// </summary>
        bool IsStartLocalHistory
        { get; }

        /// <summary>
        /// Local operation manager initial edit state id.
        /// </summary>
        string InitialEditStateId
        { get; set; }

        /// <summary>
        /// Add operation.
        /// </summary>
        /// <param name="operation">Operation.</param>
        /// <param name="memento">Memento.</param>
        /// <typeparam name="TDTO">Type DTO.</typeparam>
        /// <typeparam name="TManager">Type manager.</typeparam>
        void AddOperation<TDTO, TManager>(IRevertibleOperation<TDTO, TManager> operation, IMemento memento);

        /// <summary>
        /// Start local history.
        /// </summary>
        /// <param name="sizeLocalHistory">Size local history.</param>
        void StartLocalHistory(int? sizeLocalHistory = null);

        /// <summary>
        /// Finish local history.
        /// </summary>
        void FinishLocalHistory();

        /// <summary>
        /// Begin local history without steps.
        /// </summary>
        void BeginLocalHistoryWithoutSteps();

        /// <summary>
        /// Can undo?
        /// </summary>
        /// <returns>Returns positive response if can.</returns>
        bool CanUndo();

        /// <summary>
        /// Can redo?
        /// </summary>
        /// <returns>Returns positive response if can.</returns>
        bool CanRedo();

        /// <summary>
        /// Undo.
        /// </summary>
        /// <param name="doClearRedoStack">Specifies whether to clear redo steps.</param>
        System.Threading.Tasks.Task UndoAsync(bool doClearRedoStack = false);

        /// <summary>
        /// Redo.
        /// </summary>
        System.Threading.Tasks.Task RedoAsync();

        /// <summary>
        /// Clear.
        /// </summary>
        void Clear();
    }
}
