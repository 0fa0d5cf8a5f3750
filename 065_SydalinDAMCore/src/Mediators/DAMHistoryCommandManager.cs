/*
 * Supplies the base history commands: undo and redo take no argument, while HistoryStep carries a
 * string. Each is backed by a mediator made with the object.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators
{
    public class DAMHistoryCommandManager : HistoryCommandManager
    {
        public override CommandMediator Undo { get; protected set; } = new CommandMediator();
        public override CommandMediator Redo { get; protected set; } = new CommandMediator();
        public override ParametricCommandMediator<string> HistoryStep { get; protected set; } = new ParametricCommandMediator<string>();
    }
}
