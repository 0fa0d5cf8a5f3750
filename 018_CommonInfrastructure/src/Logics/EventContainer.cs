using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;
using Unity;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Gives code outside the container the application's event aggregator: the container's once
    /// IOContainer is initialized, before that one of its own.
    /// </summary>
    public class EventContainer
    {
        private readonly IEventAggregator _eventAggregator = new EventAggregator();

        public static EventContainer EventInstance { get; } = new EventContainer();

        public IEventAggregator EventAggregator => IOContainer.Instance?.Resolve<IEventAggregator>() ?? _eventAggregator;
    }
}
