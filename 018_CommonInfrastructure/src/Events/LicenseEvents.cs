using Prism.Events;

namespace Common.Infrastructure.Events
{
    public static class LicenseEvents
    {
        /// <summary>
        /// None of these three carries a payload; subscribers only learn that the event happened.
        /// </summary>
        public class TrialChanged : PubSubEvent
        {
        }

        public class ShowUpgrade : PubSubEvent
        {
        }

        public class EvderiaAccountLogout : PubSubEvent
        {
        }
    }
}
