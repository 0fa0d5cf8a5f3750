using Prism.Events;

namespace Common.Infrastructure.Events
{
    public static class ShareEvents
    {
        public class ShareByEmail : PubSubEvent<bool>
        {
        }

        public class ShareToFacebook : PubSubEvent<bool>
        {
        }

        public class ShareToTwitter : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Carries nothing, while the share events above each carry a bool.
        /// </summary>
        public class HideExportPopup : PubSubEvent
        {
        }
    }
}
