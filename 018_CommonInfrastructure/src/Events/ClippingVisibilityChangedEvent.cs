using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Subscribers receive whether the hot and cold pixel clipping is shown.
    /// </summary>
    public class ClippingVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
