/*
 * Prism event types for keyboard signals, grouped in one static class; the Alt and Escape events
 * carry the original KeyEventArgs, SpaceKeyEvent carries a bool and PreviewSpaceKeyDownEvent
 * carries nothing.
 */
using Prism.Events;
using System.Windows.Input;

namespace Common.UI.Events
{
    public static class KeyDownEvents
    {
        public class AltKeyUpEvent : PubSubEvent<KeyEventArgs> { }
        public class AltKeyDownEvent : PubSubEvent<KeyEventArgs> { }
        public class PreviewSpaceKeyDownEvent : PubSubEvent {}
        public class  SpaceKeyEvent : PubSubEvent<bool> { }
        public class EscapeKeyDownEvent : PubSubEvent<KeyEventArgs> { }
    }
}
