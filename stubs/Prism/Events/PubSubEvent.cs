// Stand-in for Prism (Prism.Events), written for this project: an event without payload.
namespace Prism.Events
{
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false);
        }

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return InternalSubscribe(new EventSubscription(action, null, threadOption, keepSubscriberReferenceAlive));
        }

        public virtual void Publish()
        {
            InternalPublish();
        }
    }
}
