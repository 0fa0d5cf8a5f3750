using Common.Core.Interfaces;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;

namespace FenteNo.DAM.Core.Models
{
    /// <summary>
    /// StatefullModel для операций изменения произвольных параметров, требующий перерасчёта всех последующих слоёв
    /// Применяется, например, при редактировании слоёв.
    /// </summary>
    /// <seealso cref="IStatefullObject&lt;System.Boolean&gt;" />
    public class ActionStatefullModel : IStatefullObject<bool>
    {
        /// <summary>
        /// ActionStatefullModel replays one of two stored callbacks. The boolean memento decides
        /// the direction, so the same object serves both undo and redo.
        /// </summary>
        private readonly IImageComposer _composer;
        private bool _isUndoAction;
        private System.Action _redo;
        private System.Action _undo;

        /// <summary>
        /// Creates an instance of <see cref="ActionStatefullModel"/>.
        /// </summary>
        /// <param name="isUndoAction">if set to <c>true</c> [is undo action].</param>
        /// <param name="localHistoryManager">The local history manager.</param>
        /// <param name="redoAction">The redo action.</param>
        /// <param name="undoAction">The undo action.</param>
        public ActionStatefullModel(bool isUndoAction , ILocalHistoryManager localHistoryManager , System.Action redoAction , System.Action undoAction)
        {
            _composer = localHistoryManager?.ImageComposer;

            _isUndoAction = isUndoAction;
            _redo = redoAction;
            _undo = undoAction;
        }

        /// <summary>
        /// Установка состояния
        /// </summary>
        /// <param name="stateInfo">признак отмены действия</param>
        /// <returns>предыдущий элемент с истории</returns>
        public System.Threading.Tasks.Task<IMemento<bool>> SetStateAsync ( IMemento<bool> stateInfo )
        {
            // True in the memento runs the undo callback, and false runs the redo callback.
            _isUndoAction = stateInfo.GetData();

            // If the chosen callback is null, nothing runs, but the flipped memento below is still
            // returned.
            if( _isUndoAction )
            {
                _undo?.Invoke();
            }
            else
            {
                _redo?.Invoke();
            }

            // The returned memento holds the opposite flag, so applying it reverses this step. An
            // undo yields a redo entry and a redo yields an undo entry.
            var prevHistory = new Memento<bool>(!_isUndoAction);
            return System.Threading.Tasks.Task.FromResult<IMemento<bool>>(prevHistory);
        }
    }
}
