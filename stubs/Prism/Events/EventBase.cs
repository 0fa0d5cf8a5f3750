// Stand-in for Prism (Prism.Events), written for this project from what the parts call: the subscribers
// of one event in a single list. A subscriber's handler (and filter) is held plainly, or weakly: then it
// lives only as long as the object it calls, and the subscriber drops out once that object is gone. A
// publish calls each live subscriber on the thread it asked for.
using System.Runtime.CompilerServices;

namespace Prism.Events
{
    public abstract class EventBase
    {
        private readonly List<Subscriber> _subscribers = new List<Subscriber>();

        // Weakly held delegates, kept alive by the object each one calls and let go with it.
        private readonly ConditionalWeakTable<object, List<Delegate>> _aliveWithTarget = new ConditionalWeakTable<object, List<Delegate>>();

        /// <summary>
        /// Where UIThread subscribers are called; the aggregator that hands the event out sets it. Without
        /// one they are called on the publisher's thread.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscribers)
            {
                Drop(_subscribers.FindIndex(s => s.Token == token));
            }
        }

        private protected SubscriptionToken Add(Delegate handler, Delegate filter, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            ArgumentNullException.ThrowIfNull(handler);
            var weak = !keepSubscriberReferenceAlive;
            lock (_subscribers)
            {
                var subscriber = new Subscriber(new SubscriptionToken(this), threadOption, weak,
                    Hold(handler, weak), filter == null ? null : Hold(filter, weak));
                _subscribers.Add(subscriber);
                return subscriber.Token;
            }
        }

        private protected void Remove(Delegate handler)
        {
            lock (_subscribers)
            {
                Drop(_subscribers.FindIndex(s => handler.Equals(s.Handler())));
            }
        }

        private protected bool Has(Delegate handler)
        {
            lock (_subscribers)
            {
                return _subscribers.Exists(s => handler.Equals(s.Handler()));
            }
        }

        /// <summary>
        /// Hands each live subscriber's handler and filter (null when it has none) to
        /// <paramref name="deliver"/>, on the thread the subscriber asked for.
        /// </summary>
        private protected void Send(Action<Delegate, Delegate> deliver)
        {
            var calls = new List<(ThreadOption Thread, Action Call)>();
            lock (_subscribers)
            {
                _subscribers.RemoveAll(s =>
                {
                    var handler = s.Handler();
                    var filter = s.Filter?.Invoke();
                    if (handler == null || (s.Filter != null && filter == null))
                    {
                        return true;
                    }

                    calls.Add((s.Thread, () => deliver(handler, filter)));
                    return false;
                });
            }

            var uiContext = SynchronizationContext;
            foreach (var (thread, call) in calls)
            {
                if (thread == ThreadOption.BackgroundThread)
                {
                    Task.Run(call);
                }
                else if (thread == ThreadOption.UIThread && uiContext != null)
                {
                    uiContext.Post(_ => call(), null);
                }
                else
                {
                    call();
                }
            }
        }

        /// <summary>
        /// The delegate itself when it is kept or calls no object; otherwise a weak reference to it.
        /// </summary>
        private Func<Delegate> Hold(Delegate @delegate, bool weak)
        {
            if (!weak || @delegate.Target == null)
            {
                return Plain(@delegate);
            }

            _aliveWithTarget.GetOrCreateValue(@delegate.Target).Add(@delegate);
            return Weakly(new WeakReference<Delegate>(@delegate));
        }

        // Apart from Hold, so that the weak getter's closure does not also capture the delegate.
        private static Func<Delegate> Plain(Delegate @delegate) => () => @delegate;

        private static Func<Delegate> Weakly(WeakReference<Delegate> reference) => () => reference.TryGetTarget(out var alive) ? alive : null;

        private void Drop(int index)
        {
            if (index < 0)
            {
                return;
            }

            var subscriber = _subscribers[index];
            _subscribers.RemoveAt(index);
            if (subscriber.Weak)
            {
                foreach (var @delegate in new[] { subscriber.Handler(), subscriber.Filter?.Invoke() })
                {
                    if (@delegate?.Target != null && _aliveWithTarget.TryGetValue(@delegate.Target, out var alive))
                    {
                        alive.Remove(@delegate);
                    }
                }
            }
        }

        private sealed record Subscriber(SubscriptionToken Token, ThreadOption Thread, bool Weak, Func<Delegate> Handler, Func<Delegate> Filter);
    }
}
