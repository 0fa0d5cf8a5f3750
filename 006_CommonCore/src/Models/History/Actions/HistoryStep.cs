/*
 * Undoable step built from two async delegates that allows at most one net execution. It executes
 * only when the count is zero and undoes only when the count is not zero. A null delegate counts
 * as an already completed task.
 */
using Common.Core.Interfaces.History;

namespace Common.Core.Models.History.Actions;

public class HistoryStep : IAction
{
    protected int ExecuteCount { get; set; }
    public Func<Task> ExecuteDelegate { get; set; }

    public Func<Task> UnexecuteDelegate { get; set; }

    private bool _isFirstExecute;
    private bool _canExecuteWhenAdd;

    public HistoryStep(Func<Task> execute, Func<Task> unexecute, bool canExecuteWhenAdd = true)
    {
        _isFirstExecute = true;
        ExecuteDelegate = execute;
        UnexecuteDelegate = unexecute;
        _canExecuteWhenAdd = canExecuteWhenAdd;
    }

    public async Task ExecuteAsync()
    {
        if (CanExecute())
        {
            await ExecuteCoreAsync();
            // The count changes only after the delegate completes, so an exception leaves it as it
            // was.
            ExecuteCount++;
        }
    }
    
    public async Task UnExecuteAsync()
    {
        if (CanUnExecute())
        {
            await UnExecuteCoreAsync();
            ExecuteCount--;
        }
    }
    
    public bool CanExecute()
    {
        return ExecuteCount == 0;
    }

    public bool CanUnExecute()
    {
        return !CanExecute();
    }

    public bool TryToMerge(IAction historyStep)
    {
        return false;
    }

    protected async Task ExecuteCoreAsync()
    {
        // With canExecuteWhenAdd false, the first execution skips the delegate but still clears
        // the flag. Trace: execute (count 1, nothing run), undo (count 0, undo run), execute again
        // (count 1, delegate run).
        if (_canExecuteWhenAdd || !_isFirstExecute)
        {
            await (ExecuteDelegate?.Invoke() ?? Task.CompletedTask);
        }

        _isFirstExecute = false;
    }

    protected async Task UnExecuteCoreAsync()
    {
        await (UnexecuteDelegate?.Invoke() ?? Task.CompletedTask);
    }
}
