using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Published by the main window as it closes, before the application shuts down.
    /// </summary>
    public class CloseAppEvent : PubSubEvent
    {
    }
}
