/*
 * Runs OperationManager's undo and redo stacks over parameter edits that record each value they
 * apply in a list, so the list's order shows which states were set and when. The cases are plain
 * undo and redo, a step added while an undo is running, removing one target's steps, and local
 * history that is merged back or discarded.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.Brush;
using Common.Core.Models.State;
using Sydalin.DAM.Core.Models;

namespace Sydalin4.Tests.Core
{
    public class UndoRedoTests
    {
        /// <summary>
        /// The memento holds the value before the edit and the model holds the value after it.
        /// Every value the model is set to is appended to the applied list.
        /// </summary>
        private static IRevertibleOperation<double, Common.Infrastructure.ImageProcessing.Composer.IImageComposer> Edit(
            double oldValue, double newValue, List<double> applied, out IMemento memento)
        {
            // As BrushHistoryManager.AddSetParam records a parameter change.
            var last = new Memento<double>(oldValue);
            memento = last;
            return new LocalRevertibleOperation<double>(new ParamStatefullModel(newValue, null, "edit", applied.Add), last);
        }

        [Fact]
        public async Task Undo_restores_the_previous_value_and_redo_applies_the_change_again()
        {
            var manager = new OperationManager(null);
            var applied = new List<double>();
            // Stacked edits 0.5 → 0.8 → 0.9. Undoing both applies the old values newest first, 0.8
            // then 0.5. Redoing applies the new values, 0.8 then 0.9.
            manager.Add(Edit(0.5, 0.8, applied, out var m1), m1);
            manager.Add(Edit(0.8, 0.9, applied, out var m2), m2);
            Assert.True(manager.CanUndo());
            Assert.False(manager.CanRedo());

            await manager.UndoAsync();
            await manager.UndoAsync();
            Assert.Equal(new[] { 0.8, 0.5 }, applied);
            Assert.False(manager.CanUndo());

            await manager.RedoAsync();
            await manager.RedoAsync();
            Assert.Equal(new[] { 0.8, 0.5, 0.8, 0.9 }, applied);
            Assert.False(manager.CanRedo());

            // After this undo the second edit's redo is discarded, so only the first edit can
            // still be undone.
            await manager.UndoAsync(doClearRedoStack: true);
            Assert.False(manager.CanRedo());
            Assert.True(manager.CanUndo());
        }

        /// <summary>
        /// SetStateAsync signals Entered and then waits on Release. This holds an undo half-done
        /// for as long as the test needs.
        /// </summary>
        private sealed class PendingState : IStatefullObject<double>
        {
            public readonly TaskCompletionSource Entered = new();
            public readonly TaskCompletionSource<IMemento<double>> Release = new();

            public Task<IMemento<double>> SetStateAsync(IMemento<double> state)
            {
                Entered.TrySetResult();
                return Release.Task;
            }

            public void MergeState(IMemento<double> state)
            {
            }
        }

        [Fact]
        public async Task A_step_added_while_an_undo_runs_stays_on_the_undo_stack()
        {
            var manager = new OperationManager(null);
            var applied = new List<double>();
            var pending = new PendingState();
            var memento = new Memento<double>(0.5);
            manager.Add(new LocalRevertibleOperation<double>(pending, memento), memento);

            // The undo runs on another task and stops inside SetStateAsync. The edit added
            // meanwhile must stay on the undo stack, so the next undo applies its old value 0.8
            // and then nothing is left to undo.
            var undo = Task.Run(() => manager.UndoAsync());
            await pending.Entered.Task;
            manager.Add(Edit(0.8, 0.9, applied, out var added), added);
            pending.Release.SetResult(new Memento<double>(0.8));
            await undo;

            await manager.UndoAsync();
            Assert.Equal(new[] { 0.8 }, applied);
            Assert.False(manager.CanUndo());
        }

        [Fact]
        public async Task Removing_a_target_drops_only_its_steps_and_keeps_the_others_in_order()
        {
            var manager = new OperationManager(null);
            var applied = new List<double>();
            manager.Add(Edit(1, 2, applied, out var m1), m1);
            var removed = Edit(2, 3, applied, out var m2);
            manager.Add(removed, m2);
            manager.Add(Edit(3, 4, applied, out var m3), m3);

            // Each Edit makes its own model, so this removes only the middle step. The other two
            // undo newest first and apply 3 then 1, with nothing applied for the removed step.
            manager.Remove(removed.GetTarget());
            await manager.UndoAsync();
            await manager.UndoAsync();

            Assert.Equal(new[] { 3.0, 1.0 }, applied);
            Assert.False(manager.CanUndo());
        }

        [Fact]
        public async Task Local_history_merged_back_puts_its_newest_step_on_top_and_discarded_local_steps_vanish()
        {
            var manager = new OperationManager(null);
            var applied = new List<double>();
            manager.Add(Edit(0, 1, applied, out var g), g);

            // Local history hides the global step from undo. Merging puts l1 and l2 above it,
            // while the discarded step 3 → 9 never reaches the stack. Three undos therefore apply
            // 2, 1 and 0.
            manager.StartLocalHistory();
            Assert.False(manager.CanUndo());
            manager.Add(Edit(1, 2, applied, out var l1), l1);
            manager.Add(Edit(2, 3, applied, out var l2), l2);
            manager.FinishLocalHistory(mergeLocal: true);

            manager.StartLocalHistory();
            manager.Add(Edit(3, 9, applied, out var dropped), dropped);
            manager.FinishLocalHistory(mergeLocal: false);

            await manager.UndoAsync();
            await manager.UndoAsync();
            await manager.UndoAsync();
            Assert.Equal(new[] { 2.0, 1.0, 0.0 }, applied);
            Assert.False(manager.CanUndo());
        }
    }
}
