using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// This is only a container; the nested classes are the events.
    /// </summary>
    public class TutorialEvents
    {
        /// <summary>
        /// This event indicates that the user has completed the onboarding tutorial.
        /// </summary>
        public class OnboardingFinished : PubSubEvent
        {
        }
    }
}
