// Stand-in for Prism (Prism.Events), written for this project: one event of each type, made on first
// ask; their UIThread subscribers are called through the synchronisation context current when the
// aggregator was made.
using System.Collections.Concurrent;

namespace Prism.Events
{
    public class EventAggregator : IEventAggregator
    {
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;
        private readonly ConcurrentDictionary<Type, EventBase> _events = new ConcurrentDictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new() =>
            (TEventType)_events.GetOrAdd(typeof(TEventType), _ => new TEventType { SynchronizationContext = _uiContext });
    }
}
