/*
 * Doubly linked history node holding the actions before and after it.
 */
using Common.Core.Interfaces.History;

namespace Common.Core.Models.History.Actions;

public class SimpleHistoryNode
{
    public IAction PreviousAction { get; set; }

    public IAction NextAction { get; set; }

    public SimpleHistoryNode PreviousNode { get; set; }

    public SimpleHistoryNode NextNode  { get; set; }

    /// <summary>
    /// Only the backward links are set here; NextAction and NextNode stay null until assigned.
    /// </summary>
    public SimpleHistoryNode(IAction lastExistingAction, SimpleHistoryNode lastExistingState)
    {
        PreviousAction = lastExistingAction;
        PreviousNode = lastExistingState;
    }

    public SimpleHistoryNode() { }
}
