/*
 * Prism pub-sub events for popups: two carry a bool for share execution and action selection, and
 * one carries the IEffectPopupControl whose enabled state changed.
 */
using Common.Infrastructure.Interfaces;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public static class PopupEvents
    {
        public class PopupShareExecuteEvent : PubSubEvent<bool>
        {
        }

        public class PopupEnableChangedEvent : PubSubEvent<IEffectPopupControl>
        {
        }

        public class PopupActionSelectedEvent : PubSubEvent<bool>
        {
        }
    }
}
