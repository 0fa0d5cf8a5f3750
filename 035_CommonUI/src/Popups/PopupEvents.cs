/*
 * Prism events for popups, each publishing a single bool.
 */
using Prism.Events;

namespace Common.UI.Popups
{
    public static class PopupEvents
    {
        public class PopupActionSelectedEvent : PubSubEvent<bool> { }
        public class PopupShareExecuteEvent : PubSubEvent<bool> { }
    }
}
