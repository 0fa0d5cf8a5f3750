using Common.Infrastructure.DataModels;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// The *Changing events carry a change asked for by the crop toolbar; the *Changed events
    /// report the value the crop model took.
    /// </summary>
    public static class CropEvents
    {
        public class CropModeChangingEvent : PubSubEvent<CropMode>
        {
        }

        public class CropModeChangedEvent : PubSubEvent<CropMode>
        {
        }

        /// <summary>
        /// Angles travel as double, but width and height travel as int, so sizes are whole numbers
        /// by the time they are published.
        /// </summary>
        public class CropAngleChangingEvent : PubSubEvent<double>
        {
        }

        public class CropAngleChangedEvent : PubSubEvent<double>
        {
        }

        public class CropAngleIsChangingEvent : PubSubEvent<bool>
        {
        }

        public class CropAngleManipulationEvent : PubSubEvent<bool>
        {
        }

        public class CropWidthChangingEvent : PubSubEvent<int>
        {
        }

        public class CropWidthChangedEvent : PubSubEvent<int>
        {
        }

        public class CropHeightChangingEvent : PubSubEvent<int>
        {
        }

        public class CropHeightChangedEvent : PubSubEvent<int>
        {
        }

        public class CropIsGoldenRatioChangingEvent : PubSubEvent<bool>
        {
        }

        public class CropIsGoldenRatioChangedEvent : PubSubEvent<bool>
        {
        }

        public class CropResetEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Has no payload, so it carries none of the crop values.
        /// </summary>
        public class CropExecuteEvent : PubSubEvent
        {
        }
    }
}
