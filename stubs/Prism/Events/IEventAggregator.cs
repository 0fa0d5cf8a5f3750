// Stand-in for Prism (Prism.Events), written for this project: hands out one event instance per type.
namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
