/*
 * Abstraction over a UI dispatcher. It lets code run delegates on the UI thread, either blocking
 * or as tasks with a chosen priority, and create timers bound to that thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IDispatcher
    {
        TResult Invoke<TResult>(Func<TResult> func);

        void Invoke(Action action, DispatcherPriority priority);

        void Invoke(Action action);

        Task InvokeAsync(Action action, DispatcherPriority priority);
        /// <summary>
        /// The token lets a queued call be dropped when cancellation is requested.
        /// </summary>
        Task InvokeAsync(Action action, DispatcherPriority priority, CancellationToken token);
        Task InvokeAsync(Action action);

        DispatcherTimer CreateDispatcherTimer(DispatcherPriority dispatcherPriority);

        Task<TResult> InvokeAsync<TResult>(Func<TResult> func, DispatcherPriority priority);
    }
}
