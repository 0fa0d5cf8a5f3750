using Prism.Events;

namespace Common.Infrastructure.Events
{
    public static class WebEvents
    {
        /// <summary>
        /// The payload is the URI to open.
        /// </summary>
        public class UriRequested : PubSubEvent<string>
        {
        }

        public class ShowEvderiaNews : PubSubEvent<int>
        {
        }

        public class ModalWebWindowClosed : PubSubEvent
        {
        }
    }
}
