// Stand-in for Prism (Prism.Commands), written for this project: a command without parameter; without a
// check it may always run.
namespace Prism.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            ArgumentNullException.ThrowIfNull(executeMethod);
            ArgumentNullException.ThrowIfNull(canExecuteMethod);
            Run = _ => executeMethod();
            MayRun = _ => canExecuteMethod();
        }

        public void Execute() => Run(null);

        public bool CanExecute() => MayRun(null);
    }
}
