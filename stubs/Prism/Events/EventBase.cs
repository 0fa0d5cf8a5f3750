// Stand-in for Prism (Prism.Events), written for this project: the subscriber list of one event and
// the dispatch to the thread each subscriber asked for.
namespace Prism.Events
{
    public abstract class EventBase
    {
        private readonly List<EventSubscription> _subscriptions = new List<EventSubscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        internal SubscriptionToken InternalSubscribe(EventSubscription subscription)
        {
            subscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.SubscriptionToken;
        }

        internal void InternalPublish(params object[] arguments)
        {
            foreach (var publish in PruneAndReturnStrategies())
            {
                publish(arguments);
            }
        }

        private void Dispatch(ThreadOption threadOption, Action<object[]> strategy, object[] arguments)
        {
            switch (threadOption)
            {
                case ThreadOption.UIThread when SynchronizationContext != null:
                    SynchronizationContext.Post(_ => strategy(arguments), null);
                    break;
                case ThreadOption.BackgroundThread:
                    Task.Run(() => strategy(arguments));
                    break;
                default:
                    strategy(arguments);
                    break;
            }
        }

        private List<Action<object[]>> PruneAndReturnStrategies()
        {
            var result = new List<Action<object[]>>();
            lock (_subscriptions)
            {
                for (var i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    var strategy = _subscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        var subscription = _subscriptions[i];
                        result.Insert(0, arguments => Dispatch(subscription.ThreadOption, strategy, arguments));
                    }
                }
            }

            return result;
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.SubscriptionToken.Equals(token));
            }
        }

        internal void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                var subscription = _subscriptions.FirstOrDefault(s => s.Matches(action));
                if (subscription != null)
                {
                    _subscriptions.Remove(subscription);
                }
            }
        }

        internal bool InternalContains(Delegate action)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(s => s.Matches(action));
            }
        }
    }
}
