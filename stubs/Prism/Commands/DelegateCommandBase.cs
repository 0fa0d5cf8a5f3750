// Stand-in for Prism (Prism.Commands), written for this project from what the parts call: an ICommand that
// runs one delegate and asks another whether it may. RaiseCanExecuteChanged tells bound controls to ask
// again, on the synchronisation context the command was made on.
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _madeOn = SynchronizationContext.Current;

        // Set by the typed command's constructor, over its own delegates.
        private protected Action<object> Run;
        private protected Func<object, bool> MayRun;

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            if (_madeOn == null || _madeOn == SynchronizationContext.Current)
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                _madeOn.Post(_ => CanExecuteChanged?.Invoke(this, EventArgs.Empty), null);
            }
        }

        void ICommand.Execute(object parameter) => Run(parameter);

        bool ICommand.CanExecute(object parameter) => MayRun(parameter);
    }
}
