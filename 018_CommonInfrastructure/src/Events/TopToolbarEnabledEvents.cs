using Prism.Events;

namespace Common.Infrastructure.Events
{
    public static class TopToolbarEnabledEvents
    {
        /// <summary>
        /// Each event carries a bool for the control that its name gives.
        /// </summary>
        public class CompareEnabled : PubSubEvent<bool>
        {
        }

        public class QuickCompareEnabled : PubSubEvent<bool>
        {
        }

        public class SplitCompareEnabled : PubSubEvent<bool>
        {
        }

        public class ZoomEnabled : PubSubEvent<bool>
        {
        }
    }
}
