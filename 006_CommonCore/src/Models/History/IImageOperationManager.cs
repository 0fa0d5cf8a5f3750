using System;
using System.Threading.Tasks;

namespace Common.Core.Models.History
{
    /// <summary>
    /// Wrapper for operation manager collection.
    /// </summary>
    public interface IImageOperationManager
    {
        /// <summary>
        /// Edit was created by me?
        /// </summary>
        bool IsEditCreated
        { get; }

        /// <summary>
        /// Image historyManager step changed event.
        /// </summary>
        event Action ImageHistoryStepChanging;

        /// <summary>
        /// On changed image history step.
        /// </summary>
        event Action ImageHistoryStepChanged;

        /// <summary>
        /// Step recorded event.
        /// </summary>
        event Action<object> StepRecorded;

        /// <summary>
        /// Add action.
        /// </summary>
        /// <param name="adder">Add operation.</param>
        /// <param name="remover">Remove operation.</param>
        void RecordAction(Func<Task> adder, Func<Task> remover);

        /// <summary>
        /// Add action without execute.
        /// </summary>
        /// <param name="adder">Add operation.</param>
        /// <param name="remover">Remove operation.</param>
        /// <param name="actionData">Associated data object..</param>
        void RecordActionWithoutExecute(Func<Task> adder, Func<Task> remover, object actionData = null);

        /// <summary>
        /// Add action to transaction.
        /// </summary>
        /// <param name="adder">Add operation.</param>
        /// <param name="remover">Remove operation.</param>
        void AddActionToTransaction(Func<Task> adder, Func<Task> remover);

        /// <summary>
        /// Start collecting actions.
        /// </summary>
        /// <param name="adder">Add operation.</param>
        /// <param name="remover">Remove operation.</param>
        void StartTransaction(Func<Task> adder, Func<Task> remover);

        /// <summary>
        /// Revert operation.
        /// </summary>
        Task UndoAsync();

        /// <summary>
        /// Repeat operation.
        /// </summary>
        Task RedoAsync();

        /// <summary>
        /// Can undo.
        /// </summary>
        bool CanUndo();

        /// <summary>
        /// Can redo.
        /// </summary>
        bool CanRedo();

        /// <summary>
        /// Remove edits from manager.
        /// </summary>
        void Clear();
    }
}
