/*
 * Groups keyboard Prism events as nested classes; most carry the raw KeyEventArgs, while the space
 * events carry either nothing or a bool.
 */
using System.Windows.Input;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class KeyDownEvents
    {
        public class AltKeyUpEvent : PubSubEvent<KeyEventArgs>
        {
        }

        public class AltKeyDownEvent : PubSubEvent<KeyEventArgs>
        {
        }

        public class PreviewSpaceKeyDownEvent : PubSubEvent
        {
        }

        public class SpaceKeyEvent : PubSubEvent<bool>
        {
        }

        public class EscapeKeyDownEvent : PubSubEvent<KeyEventArgs>
        {
        }
    }
}
