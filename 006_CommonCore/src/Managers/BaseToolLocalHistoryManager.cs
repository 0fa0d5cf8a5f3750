/*
 * Wraps a private ActionsManager as the undo/redo stack for one tool session; subclasses add their
 * own session flags. RecordAction and RecordActionWithoutExecute both wrap an adder/remover pair
 * in a HistoryStep and differ only in the canExecuteWhenAdd flag they pass. Neither records
 * anything while the manager reports an action executing, so delegates run by undo or redo add no
 * new steps. StartLocalHistory empties the stack and marks the session started; Clear empties it
 * and marks it not started.
 */
using Common.Core.Interfaces.History;
using Common.Core.Models.History.Actions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using System;
using System.Threading.Tasks;

namespace Common.Core.Managers
{
    public abstract class BaseToolLocalHistoryManager
    {
        private readonly ActionsManager _actionManager;

        /// <summary>
        /// Empty means neither undo nor redo is available, regardless of whether a session was
        /// started.
        /// </summary>
        public bool IsHistoryEmpty => !_actionManager.CanUndo && !_actionManager.CanRedo;

        public bool IsLocalHistoryStarted { get; protected set; }

        public BaseToolLocalHistoryManager()
        {
            _actionManager = new ActionsManager();
        }

        public void RecordAction(Action adder, Action remover)
        {
            if (!_actionManager.ActionIsExecuting)
            {
                var action = new HistoryStep(
                   () =>
                   {
                       adder();

                       return Task.CompletedTask;
                   },
                   () =>
                   {
                       remover();

                       return Task.CompletedTask;
                   },
               canExecuteWhenAdd: true);

                _actionManager.RecordAction(action);
            }
        }

        public void RecordActionWithoutExecute(Action adder, Action remover)
        {
            if (!_actionManager.ActionIsExecuting)
            {
                var action = new HistoryStep(
                   () =>
                   {
                       adder();

                       return Task.CompletedTask;
                   },
                   () =>
                   {
                       remover();

                       return Task.CompletedTask;
                   },
               canExecuteWhenAdd: false);

                _actionManager.RecordAction(action);
            }
        }

        public async Task UndoAsync() => await _actionManager.UndoAsync();

        public async Task RedoAsync() => await _actionManager.RedoAsync();

        public bool CanUndo() => _actionManager.CanUndo;

        public bool CanRedo() => _actionManager.CanRedo;

        /// <summary>
        /// Starts a tool session on an empty history.
        /// </summary>
        public virtual void StartLocalHistory()
        {
            _actionManager.Clear();
            // The stack is cleared before the flag is set, so a restarted session never inherits
            // earlier steps.
            IsLocalHistoryStarted = true;
        }

        public virtual void Clear()
        {
            _actionManager.Clear();
            IsLocalHistoryStarted = false;
        }
    }
}
