using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Published after an external filter plugin has added its result, so plugin lists can reload.
    /// </summary>
    public class RefreshExtraPluginsEvent : PubSubEvent
    {
    }
}
