/*
 * Publishes ShowProgress and HideProgress on the program's event aggregator and checks that the
 * view model's visibility, message and progress text follow them. It also checks that BlockUI and
 * then UnblockUI are published, in that order.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Logics;
using Common.ProgressIndicator.ViewModels;
using Prism.Events;
using static Common.Infrastructure.Events.UIEvents;

namespace Sydalin4.Tests.UI
{
    public class ProgressIndicatorTests
    {
        [Fact]
        public void The_indicator_is_shown_and_hidden_by_its_events_and_blocks_the_ui_while_shown()
        {
            // Reading the property runs TestProgram's setup first, so the program's container
            // exists before the aggregator is taken.
            _ = TestProgram.Container;
            var events = EventContainer.EventInstance.EventAggregator;
            var viewModel = new ProgressIndicatorViewModel();
            var blocks = new List<string>();
            // Handlers run on the publishing thread and are held strongly, so the lambdas stay
            // subscribed.
            events.GetEvent<BlockUI>().Subscribe(() => blocks.Add("block"), ThreadOption.PublisherThread, true);
            events.GetEvent<UnblockUI>().Subscribe(() => blocks.Add("unblock"), ThreadOption.PublisherThread, true);
            var export = new ProgressInfo("Exporting", true, false, false);
            // With 10 items in total and none done, the progress text reads "0 of 10".
            export.SetTotalItems(10);

            events.GetEvent<ShowProgress>().Publish(export);

            Assert.True(viewModel.IsVisible);
            Assert.Equal("Exporting", viewModel.Message);
            Assert.Equal("0 of 10", viewModel.Progress);
            Assert.False(viewModel.IsCancelPossible);

            events.GetEvent<HideProgress>().Publish();

            Assert.False(viewModel.IsVisible);
            // Exactly one block on show and one unblock on hide, in that order.
            Assert.Equal(new[] { "block", "unblock" }, blocks);
        }
    }
}
