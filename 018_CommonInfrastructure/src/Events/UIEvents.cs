using Common.Infrastructure.DataModels;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// UI-wide events: panel visibility (the payload is the new visibility), progress and UI
    /// blocking.
    /// </summary>
    public static class UIEvents
    {
        public class LayersVisibilityChangedEvent : PubSubEvent<bool>
        {
        }

        public class HistogramVisibilityChangedEvent : PubSubEvent<bool>
        {
        }

        public class ImageInfoVisibilityChangedEvent : PubSubEvent<bool>
        {
        }

        public class ImageQuickCompareVisibilityChangedEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// ShowProgress carries a ProgressInfo; HideProgress and CancelProgress carry nothing.
        /// </summary>
        public class ShowProgress : PubSubEvent<ProgressInfo>
        {
        }

        public class HideProgress : PubSubEvent
        {
        }

        public class CancelProgress : PubSubEvent
        {
        }

        /// <summary>
        /// BlockUI and UnblockUI carry no payload, so nothing ties an UnblockUI to the BlockUI it
        /// ends.
        /// </summary>
        public class BlockUI : PubSubEvent
        {
        }

        public class UnblockUI : PubSubEvent
        {
        }

        public class ShowGridLines : PubSubEvent<bool>
        {
        }

        public class FinishImportFolder : PubSubEvent
        {
        }
    }
}
