// Stand-in for Prism (Prism.Commands), written for this project: a command whose parameter is a T; without
// a check it may always run.
namespace Prism.Commands
{
    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, _ => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            ArgumentNullException.ThrowIfNull(executeMethod);
            ArgumentNullException.ThrowIfNull(canExecuteMethod);
            Run = parameter => executeMethod((T)parameter);
            MayRun = parameter => canExecuteMethod((T)parameter);
        }

        public void Execute(T parameter) => Run(parameter);

        public bool CanExecute(T parameter) => MayRun(parameter);
    }
}
