/*
 * Runs delegates on the thread of one WPF Dispatcher, whatever thread the caller is on. Each
 * method first checks access. On the dispatcher's own thread the delegate runs directly; otherwise
 * it is marshalled and waited for, or queued and awaited as a task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Common.Infrastructure.Extensions;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public class ApplicationDispatcher :IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public ApplicationDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
        }

        public void Invoke(Action action, DispatcherPriority priority)
        {
            // On the dispatcher thread the action runs inline, so the priority is ignored and the
            // action finishes before Invoke returns.
            if (CheckIsUIThread())
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action, (System.Windows.Threading.DispatcherPriority)priority);
            }
        }

        public TResult Invoke<TResult>(Func<TResult> func)
        {
            if (CheckIsUIThread())
            {
                return func();
            }

            // Send is the highest priority, so the call is handled ahead of other queued work
            // while the caller blocks.
            return _dispatcher.Invoke(func, System.Windows.Threading.DispatcherPriority.Send);
        }

        public void Invoke(Action action)
        {
            // Defaults to Send, while the parameterless InvokeAsync defaults to Normal.
            Invoke(action, DispatcherPriority.Send);
        }

        public async Task InvokeAsync(Action action, DispatcherPriority priority)
        {
            // Because the method is async, an exception from an inline action surfaces through the
            // returned task, not at the call.
            if (CheckIsUIThread())
            {
                action();
            }
            else
            {
                await _dispatcher.BeginInvoke(action, (System.Windows.Threading.DispatcherPriority)priority).Task.ConfigureAwait(false);
            }
        }

        public async Task InvokeAsync(Action action, DispatcherPriority priority, CancellationToken token)
        {
            // An already cancelled token gives a completed task without running the action; on the
            // UI thread the token is not checked again.
            if (token.IsCancellationRequested)
            {
                return;
            }

            if (CheckIsUIThread())
            {
                action();
            }
            else
            {
                await _dispatcher.InvokeAsync(action, (System.Windows.Threading.DispatcherPriority)priority, token).Task.ConfigureAwait(false);
            }
        }

        public async  Task<TResult> InvokeAsync<TResult>(Func<TResult> func, DispatcherPriority priority)
        {
            if (CheckIsUIThread())
            {
                return func();
            }

            return await _dispatcher.InvokeAsync(func, (System.Windows.Threading.DispatcherPriority)priority).Task.ConfigureAwait(false);
        }

        public Task InvokeAsync(Action action)
        {
            return InvokeAsync(action, DispatcherPriority.Normal);
        }

        public DispatcherTimer CreateDispatcherTimer(DispatcherPriority dispatcherPriority)
        {
            // Binding the timer to this dispatcher makes its Tick events run on the dispatcher's
            // thread.
            return new DispatcherTimer((System.Windows.Threading.DispatcherPriority)dispatcherPriority, _dispatcher);
        }

        private bool CheckIsUIThread()
        {
            return _dispatcher.CheckAccess();
        }
    }
}
