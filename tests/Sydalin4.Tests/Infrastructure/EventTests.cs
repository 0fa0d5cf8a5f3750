using Common.Infrastructure.DataModels;
using Common.Infrastructure.Logics;
using Prism.Events;
using static Common.Infrastructure.Events.UIEvents;

namespace Sydalin4.Tests.Infrastructure
{
    public class EventTests
    {
        private class RecordingContext : SynchronizationContext
        {
            public int Posts { get; private set; }

            public override void Post(SendOrPostCallback d, object state)
            {
                Posts++;
                d(state);
            }
        }

        [Fact]
        public void Subscribers_get_the_published_payload_through_their_filter_and_not_after_unsubscribing()
        {
            var events = EventContainer.EventInstance.EventAggregator;
            var shown = new List<ProgressInfo>();
            var token = events.GetEvent<ShowProgress>().Subscribe(shown.Add, ThreadOption.PublisherThread, false, p => p != null);

            var progress = new ProgressInfo("Loading", true, true, false);
            events.GetEvent<ShowProgress>().Publish(progress);
            events.GetEvent<ShowProgress>().Publish(null);
            events.GetEvent<ShowProgress>().Unsubscribe(token);
            events.GetEvent<ShowProgress>().Publish(new ProgressInfo("Loading", true, true, false));

            Assert.Equal(new[] { progress }, shown);
        }

        [Fact]
        public void Ui_thread_subscribers_are_called_through_the_context_the_aggregator_was_made_on()
        {
            var previous = SynchronizationContext.Current;
            var context = new RecordingContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var events = new EventAggregator();
                var hidden = 0;
                events.GetEvent<HideProgress>().Subscribe(() => hidden++, ThreadOption.UIThread);

                events.GetEvent<HideProgress>().Publish();

                Assert.Equal(1, hidden);
                Assert.Equal(1, context.Posts);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
