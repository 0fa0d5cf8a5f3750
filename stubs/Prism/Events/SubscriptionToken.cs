// Stand-in for Prism (Prism.Events), written for this project: names one subscription; disposing it
// unsubscribes.
namespace Prism.Events
{
    public sealed class SubscriptionToken : IDisposable
    {
        private EventBase _event;

        internal SubscriptionToken(EventBase @event)
        {
            _event = @event;
        }

        public void Dispose() => Interlocked.Exchange(ref _event, null)?.Unsubscribe(this);
    }
}
