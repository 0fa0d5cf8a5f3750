/*
 * Records image-editing undo steps in an ActionsManager and exposes undo, redo and change events.
 * Each recording method wraps an adder and a remover in a HistoryStep. Steps are ignored while the
 * manager is executing an action, so changes replayed by undo or redo are not recorded again.
 * Steps coming from the catalog operation manager join this history once it holds anything.
 */
using Common.Core.Interfaces;
using Common.Core.Models.History.Actions;

namespace Common.Core.Models.History;
using HistoryStep = Actions.HistoryStep;

public class ImageOperationManager : IImageOperationManager
{
    private readonly ActionsManager _actionManager;

    /// <summary>
    /// Set by AddActionToTransaction and cleared whenever a step is recorded through RecordAction
    /// or RecordActionWithoutExecute.
    /// </summary>
    private bool _isEditCreated;

    /// <inheritdoc />
    public bool IsEditCreated => _isEditCreated;

    /// <inheritdoc />
    public event Action? ImageHistoryStepChanging;

    /// <inheritdoc />
    public event Action? ImageHistoryStepChanged;

    public event Action<object?> StepRecorded;

    public ImageOperationManager(IOperationManager catalogOperationManager)
    {
        _actionManager = new ActionsManager();
        catalogOperationManager.StepAdded += OnCatalogHistoryStepAdded;
    }

    /// <inheritdoc />
    public void RecordAction(Func<Task> adder, Func<Task> remover)
    {
        if (!_actionManager.ActionIsExecuting)
        {
            HistoryStep? step = new(adder, remover);
            _actionManager.RecordAction(step);
            StepRecorded?.Invoke(null);
            CleanStep();
        }
    }

    /// <inheritdoc />
    public void AddActionToTransaction(Func<Task> adder, Func<Task> remover)
    {
        if (!_actionManager.ActionIsExecuting)
        {
            // With canExecuteWhenAdd false, the adder is not run on the step's first execution,
            // only on later ones.
            HistoryStep? step = new(adder, remover, false);
            _actionManager.RecordActionToTransaction(step);
            _isEditCreated = true;
        }
    }

    /// <inheritdoc />
    public void StartTransaction(Func<Task> adder, Func<Task> remover)
    {
        if (!_actionManager.ActionIsExecuting)
        {
            // Same as AddActionToTransaction, except that IsEditCreated is left untouched.
            HistoryStep? step = new(adder, remover, false);
            _actionManager.RecordActionToTransaction(step);
        }
    }

    /// <inheritdoc />
    public void RecordActionWithoutExecute(Func<Task>? adder, Func<Task>? remover, object? actionData = null)
    {
        if (!_actionManager.ActionIsExecuting)
        {
            HistoryStep? step = new(adder, remover, false);
            _actionManager.RecordAction(step);
            StepRecorded?.Invoke(actionData);
            CleanStep();
        }
    }

    /// <inheritdoc />
    public async Task UndoAsync()
    {
        // Changing fires before and Changed after; if undo throws, Changed is not raised.
        ImageHistoryStepChanging?.Invoke();
        await _actionManager.UndoAsync();
        ImageHistoryStepChanged?.Invoke();
    }

    /// <inheritdoc />
    public async Task RedoAsync()
    {
        ImageHistoryStepChanging?.Invoke();
        await _actionManager.RedoAsync();
        ImageHistoryStepChanged?.Invoke();
    }

    /// <inheritdoc />
    public bool CanUndo()
    {
        return _actionManager.CanUndo;
    }

    /// <inheritdoc />
    public bool CanRedo()
    {
        return _actionManager.CanRedo;
    }

    /// <inheritdoc />
    public void Clear()
    {
        _actionManager.Clear();
    }

    private void CleanStep()
    {
        _isEditCreated = false;
    }

    private void OnCatalogHistoryStepAdded((Action Execute, Action Unexecute) historyStep)
    {
        // Catalog steps are ignored while the image history is empty.
        if (!_actionManager.IsHistoryEmpty)
        {
            // The synchronous catalog callbacks are wrapped as completed tasks and recorded
            // without execute, so their first execution does not rerun the catalog change.
            Func<Task> execute = () =>
            {
                historyStep.Execute();
                return Task.CompletedTask;
            };

            Func<Task> unexecute = () =>
            {
                historyStep.Unexecute();
                return Task.CompletedTask;
            };

            RecordActionWithoutExecute(execute, unexecute);
        }
    }
}
