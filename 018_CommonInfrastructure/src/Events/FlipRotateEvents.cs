using Common.Infrastructure.Models.FlipRotate;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public static class FlipRotateEvents
    {
        public class FlipRotateChanged : PubSubEvent<FlipRotateInfo>
        {
        }

        /// <summary>
        /// Has no payload, unlike FlipRotateChanged, which carries a FlipRotateInfo.
        /// </summary>
        public class FlipRotateReseted : PubSubEvent
        {
        }
    }
}
