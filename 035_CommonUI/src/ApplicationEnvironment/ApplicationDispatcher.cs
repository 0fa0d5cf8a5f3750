/*
 * Lets callers run work on the thread that owns a WPF Dispatcher, through the application's
 * IDispatcher interface. Each Invoke, BeginInvoke and InvokeAsync overload first checks whether
 * the calling thread already has access to the dispatcher. When it does, most overloads run the
 * delegate inline; otherwise they marshal it through the WPF dispatcher. Priorities use the
 * application's own enum, and GetPriority translates them to the WPF enum just before queueing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using DispatcherPriority = Common.Infrastructure.ApplicationEnvironment.DispatcherPriority;

namespace Common.UI.ApplicationEnvironment
{
    public class ApplicationDispatcher : IDispatcher
    {
        /// <summary>
        /// The dispatcher whose owning thread runs all marshalled work; CheckIsUIThread compares
        /// the caller's thread against it.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationDispatcher" /> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <exception cref="ArgumentNullException">dispatcher</exception>
        public ApplicationDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
        }

        /// <summary>
        /// Invokes the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="priority">The priority.</param>
        public void Invoke(Action action, DispatcherPriority priority)
        {
            // On the owning thread the action runs inline and the priority is ignored; other
            // threads block until the dispatcher has run it.
            if (!CheckIsUIThread())
                _dispatcher.Invoke(action, GetPriority(priority));
            else
                action.Invoke();
        }

        /// <summary>
        /// Invokes the specified function.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="func">The function.</param>
        public TResult Invoke<TResult>(Func<TResult> func)
        {
            // From other threads the function is queued at Send, the highest priority, and the
            // caller waits for its return value.
            if (CheckIsUIThread())
                return func.Invoke();
            return _dispatcher.Invoke(func, GetPriority(DispatcherPriority.Send));
        }

        /// <summary>
        /// Invokes the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        public void Invoke(Action action)
        {
            Invoke(action, DispatcherPriority.Send);
        }

        /// <summary>
        /// Delegates execution to the dispatcher and return it immediately.
        /// </summary>
        /// <param name="action">The action.</param>
        public void BeginInvoke(Action action)
        {
            // On the owning thread the action runs inline, so it has finished before this returns;
            // other threads queue it at Normal priority and return at once.
            if (CheckIsUIThread())
                action.Invoke();
            else
                _dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Delegates execution to the dispatcher and return it immediately.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="priority">The priority.</param>
        public void BeginInvoke(Action action, DispatcherPriority priority)
        {
            // Only Normal priority runs inline on the owning thread; any other priority is queued
            // even there, so Background or Loaded work still waits behind pending Render work.
            if (priority == DispatcherPriority.Normal && CheckIsUIThread())
                action.Invoke();
            else
                _dispatcher.BeginInvoke(action, GetPriority(priority));
        }

        /// <summary>
        /// Invokes the specified action asynchronously.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="priority">The priority.</param>
        /// <returns></returns>
        public async Task InvokeAsync(Action action, DispatcherPriority priority)
        {
            // On the owning thread the returned task is already complete; elsewhere it completes
            // once the queued operation has run.
            if (CheckIsUIThread())
                action.Invoke();
            else
                await _dispatcher.BeginInvoke(action, GetPriority(priority)).Task.FreeContext();
        }

        public async Task InvokeAsync(Action action, DispatcherPriority priority, CancellationToken token)
        {
            // A token that is already cancelled skips the action on both paths; the token is also
            // passed to the dispatcher for the queued path.
            if (token.IsCancellationRequested)
                return;

            if(CheckIsUIThread())
                action?.Invoke();
            else
                await _dispatcher.InvokeAsync(action, GetPriority(priority), token).Task.FreeContext();
        }

        public async Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> func, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (func == null)
                return default;

            if (CheckIsUIThread())
                return await func.Invoke().FreeContext();
            // Dispatcher.InvokeAsync yields a task of the function's Task; Unwrap makes the await
            // wait for that inner task, so the caller receives the final value and its exceptions.
            return await _dispatcher.InvokeAsync(() => func.Invoke(), GetPriority(priority)).Task.Unwrap()
                .FreeContext();
        }

        public async Task InvokeAsync(Func<Task> func, DispatcherPriority priority = DispatcherPriority.Normal, CancellationToken token = default)
        {
            // A null function completes at once; otherwise the unwrap pattern above applies, with
            // the token passed to the dispatcher.
            if (func == null)
                return;

            if (CheckIsUIThread())
                await func.Invoke().FreeContext();
            else
                await _dispatcher.InvokeAsync(() => func.Invoke(), GetPriority(priority), token).Task.Unwrap().FreeContext();
        }

        public async Task<TResult> InvokeAsync<TResult>(Func<TResult> func, DispatcherPriority priority = DispatcherPriority.Normal, CancellationToken token = default)
        {
            // On the owning thread the token is not consulted; only the dispatcher path observes
            // it.
            if (CheckIsUIThread())
                return func.Invoke();
            return await _dispatcher.InvokeAsync(func, GetPriority(priority), token).Task.FreeContext();
        }

        public Task InvokeAsync(Action action, CancellationToken token)
        {
            return InvokeAsync(action, DispatcherPriority.Normal, token);
        }

        public Task InvokeAsync(Action action)
        {
            return InvokeAsync(action, DispatcherPriority.Normal);
        }

        public Task<TResult> InvokeAsync<TResult>(Func<TResult> func, DispatcherPriority priority)
        {
            return InvokeAsync(func, priority, default);
        }

        public IDispatcherTimer CreateDispatcherTimer(DispatcherPriority dispatcherPriority)
        {
            // The wrapped timer is bound to this dispatcher, so its Tick handlers run on the
            // owning thread.
            return new DispatcherTimerWrapper(GetPriority(dispatcherPriority), _dispatcher);
        }

        DispatcherTimer IDispatcher.CreateDispatcherTimer(DispatcherPriority dispatcherPriority)
        {
            // Calls through an IDispatcher reference reach this member and get a bare
            // DispatcherTimer; calls on the class type get the wrapper above.
            return new DispatcherTimer(GetPriority(dispatcherPriority), _dispatcher);
        }

        private bool CheckIsUIThread()
        {
            return _dispatcher.CheckAccess();
        }

        private static System.Windows.Threading.DispatcherPriority GetPriority(DispatcherPriority priority)
        {
            // Maps the twelve members by name; any other value throws ArgumentOutOfRangeException.
            // Invoke and InvokeAsync convert only on the queued path, so they accept an unmapped
            // value on the owning thread.
            switch (priority)
            {
                case DispatcherPriority.Invalid:
                    return System.Windows.Threading.DispatcherPriority.Invalid;
                case DispatcherPriority.Inactive:
                    return System.Windows.Threading.DispatcherPriority.Inactive;
                case DispatcherPriority.SystemIdle:
                    return System.Windows.Threading.DispatcherPriority.SystemIdle;
                case DispatcherPriority.ApplicationIdle:
                    return System.Windows.Threading.DispatcherPriority.ApplicationIdle;
                case DispatcherPriority.ContextIdle:
                    return System.Windows.Threading.DispatcherPriority.ContextIdle;
                case DispatcherPriority.Background:
                    return System.Windows.Threading.DispatcherPriority.Background;
                case DispatcherPriority.Input:
                    return System.Windows.Threading.DispatcherPriority.Input;
                case DispatcherPriority.Loaded:
                    return System.Windows.Threading.DispatcherPriority.Loaded;
                case DispatcherPriority.Render:
                    return System.Windows.Threading.DispatcherPriority.Render;
                case DispatcherPriority.DataBind:
                    return System.Windows.Threading.DispatcherPriority.DataBind;
                case DispatcherPriority.Normal:
                    return System.Windows.Threading.DispatcherPriority.Normal;
                case DispatcherPriority.Send:
                    return System.Windows.Threading.DispatcherPriority.Send;
                default:
                    throw new ArgumentOutOfRangeException(nameof(priority), priority, null);
            }
        }
    }
}
