// Stand-in for Prism (Prism.Events), written for this project: an event with a payload; a subscriber may
// pass a filter, and is called only for payloads it accepts.
namespace Prism.Events
{
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        /// <summary>
        /// A UIThread subscriber on an event with no synchronisation context is accepted here and
        /// later called on the publisher's thread, whereas Prism refuses such a subscription with
        /// an InvalidOperationException.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter) =>
            Add(action, filter, threadOption, keepSubscriberReferenceAlive);

        public void Publish(TPayload payload) => Send((handler, filter) =>
        {
            if (filter == null || ((Predicate<TPayload>)filter)(payload))
            {
                ((Action<TPayload>)handler)(payload);
            }
        });

        public void Unsubscribe(Action<TPayload> subscriber) => Remove(subscriber);

        public bool Contains(Action<TPayload> subscriber) => Has(subscriber);
    }
}
