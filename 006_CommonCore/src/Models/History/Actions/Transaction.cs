/*
 * Groups actions into one action that executes them in list order and undoes them in reverse
 * order.
 */
using Common.Core.Interfaces.History;

namespace Common.Core.Models.History.Actions;

public class Transaction : IAction
{
    private readonly List<IAction> _actions;

    /// <summary>
    /// The list is stored by reference, so later changes to it change the transaction.
    /// </summary>
    public Transaction(List<IAction> actions)
    {
        _actions = actions;
    }

    public async Task ExecuteAsync()
    {
        foreach (var action in _actions)
        {
            await action.ExecuteAsync();
        }
    }
    
    /// <summary>
    /// Reverse order undoes later actions before the earlier ones they followed.
    /// </summary>
    public async Task UnExecuteAsync()
    {
        var reversedActions = _actions.AsEnumerable().Reverse();
        foreach (var action in reversedActions)
        {
            await action.UnExecuteAsync();
        }
    }

    /// <summary>
    /// True only when every child can execute. An empty transaction reports true for both checks.
    /// </summary>
    public bool CanExecute()
    {
        foreach (var action in _actions)
        {
            if (!action.CanExecute())
            {
                return false;
            }
        }

        return true;
    }

    public bool CanUnExecute()
    {
        var reversedActions = _actions.AsEnumerable().Reverse();
        foreach (var action in reversedActions)
        {
            if (!action.CanUnExecute())
            {
                return false;
            }
        }

        return true;
    }

    public bool TryToMerge(IAction followingAction)
    {
        return false;
    }
}
