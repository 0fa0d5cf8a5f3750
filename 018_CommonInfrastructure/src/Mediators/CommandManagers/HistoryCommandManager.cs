/*
 * Groups an undo and a redo CommandMediator, each created on first read and then returned
 * unchanged afterwards.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.CommandManagers
{
    public class HistoryCommandManager
    {
        private CommandMediator _undo;
        public CommandMediator Undo => _undo ??= new CommandMediator();

        private CommandMediator _redo;
        public CommandMediator Redo => _redo ??= new CommandMediator();
    }
}
