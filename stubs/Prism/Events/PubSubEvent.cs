// Stand-in for Prism (Prism.Events), written for this project: an event without payload.
namespace Prism.Events
{
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) =>
            Add(action, null, threadOption, keepSubscriberReferenceAlive);

        /// <summary>
        /// Unlike Prism's PubSubEvent, this one has no Unsubscribe or Contains that take the
        /// action, so a subscription is removed only through its token.
        /// </summary>
        public void Publish() => Send((handler, _) => ((Action)handler)());
    }
}
