using System;
using Prism.Commands;

namespace Common.Infrastructure.Mediators.Base
{
    /// <summary>
    /// Joins the side that executes a command with the side that handles it: the handler sets
    /// ActionExecute and FunctionCanExecute, the caller executes.
    /// </summary>
    public class CommandMediator
    {
        public Action ActionExecute { get; set; }

        public Func<bool> FunctionCanExecute { get; set; } = () => true;

        public virtual bool CanExecute()
        {
            return ActionExecute != null && (FunctionCanExecute == null || FunctionCanExecute());
        }

        public virtual void Execute()
        {
            if (CanExecute())
            {
                ActionExecute();
            }
        }

        public DelegateCommand ToDelegateCommand()
        {
            return new DelegateCommand(Execute, CanExecute);
        }
    }
}
