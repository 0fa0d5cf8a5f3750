/*
 * Keeps history as a doubly linked chain of SimpleHistoryNode, with _currentNode marking the
 * present. Its PreviousAction is what undo reverts, and its NextAction is what redo replays.
 * Recording runs an action and links a new node after the current one. A pending transaction list
 * groups actions until the next RecordAction or UndoAsync closes it.
 */
using Common.Core.Interfaces.History;

namespace Common.Core.Models.History.Actions
{
    /// <summary>
    /// Undo and redo over a chain of history nodes. Actions recorded to a transaction are kept
    /// aside and become one step together with the next recorded action.
    /// </summary>
    public class ActionsManager
    {
        private SimpleHistoryNode _currentNode = new SimpleHistoryNode();
        private readonly List<IAction> _transaction = new List<IAction>();

        public bool ActionIsExecuting { get; private set; }

        /// <summary>
        /// A pending transaction counts as undoable because UndoAsync first closes it into a step.
        /// </summary>
        public bool CanUndo => _currentNode.PreviousAction != null || _transaction.Count > 0;

        public bool CanRedo => _currentNode.NextAction != null;

        public bool IsHistoryEmpty => !CanUndo && !CanRedo;

        /// <summary>
        /// Runs the action's first execute and makes it the newest step; redo steps are dropped.
        /// </summary>
        public void RecordAction(IAction action)
        {
            // The execute is started but not awaited, so the step is recorded before the action
            // finishes.
            _ = action.ExecuteAsync();
            if (_transaction.Count > 0)
            {
                _transaction.Add(action);
                // Example: two actions sent to the transaction, then a third recorded here, become
                // one Transaction of three, which is undone and redone as one step.
                action = new Transaction(new List<IAction>(_transaction));
                _transaction.Clear();
            }
            else if (_currentNode.PreviousAction != null && _currentNode.NextAction == null
                && _currentNode.PreviousAction.TryToMerge(action))
            {
                // The previous action absorbed this one, so no node is added and the chain stays
                // as it was.
                return;
            }

            var node = new SimpleHistoryNode(action, _currentNode);
            // Overwriting NextAction and NextNode drops any chain that redo could have reached.
            _currentNode.NextAction = action;
            _currentNode.NextNode = node;
            _currentNode = node;
        }

        public void RecordActionToTransaction(IAction action)
        {
            _ = action.ExecuteAsync();
            _transaction.Add(action);
        }

        public async Task UndoAsync()
        {
            // Closing first makes the undo revert the whole pending group, not just part of it.
            CloseTransaction();
            if (_currentNode.PreviousAction == null)
            {
                return;
            }

            ActionIsExecuting = true;
            try
            {
                await _currentNode.PreviousAction.UnExecuteAsync();
                // The node moves back only after the un-execute completes; if that throws, the
                // current node stays.
                _currentNode = _currentNode.PreviousNode;
            }
            finally
            {
                ActionIsExecuting = false;
            }
        }

        public async Task RedoAsync()
        {
            if (_currentNode.NextAction == null)
            {
                return;
            }

            ActionIsExecuting = true;
            try
            {
                await _currentNode.NextAction.ExecuteAsync();
                _currentNode = _currentNode.NextNode;
            }
            finally
            {
                ActionIsExecuting = false;
            }
        }

        public void Clear()
        {
            _transaction.Clear();
            _currentNode = new SimpleHistoryNode();
        }

        /// <summary>
        /// An open transaction becomes a step of its own before an undo.
        /// </summary>
        private void CloseTransaction()
        {
            if (_transaction.Count == 0)
            {
                return;
            }

            var action = new Transaction(new List<IAction>(_transaction));
            _transaction.Clear();
            var node = new SimpleHistoryNode(action, _currentNode);
            _currentNode.NextAction = action;
            _currentNode.NextNode = node;
            _currentNode = node;
        }
    }
}
