/*
 * Wraps an asynchronous delegate as an always-enabled command; Execute casts the parameter to T
 * and awaits the delegate, resuming on the calling context.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Common.MVVM.Commands
{
    /// <summary>
    /// Command that runs an asynchronous action with a typed parameter.
    /// </summary>
    public class AsyncCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;

        public event EventHandler CanExecuteChanged;

        public AsyncCommand(Func<T, Task> execute)
        {
            _execute = execute;
        }

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter)
        {
            await _execute((T)parameter).ConfigureAwait(true);
        }
    }
}
