using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Subscribers receive whether the dynamic window background is used.
    /// </summary>
    public class DynamicBackgroundOptionChangedEvent : PubSubEvent<bool>
    {
    }
}
