/*
 * Switches the layers manager to a document's layout and enables the zoom, compare and
 * quick-compare toolbar items by publishing true on their events; leaving does nothing, so those
 * items are not disabled here.
 */
using Common.Core.Interfaces;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Hand.Models
{
    public class HandModel
    {
        protected readonly IEventAggregator _eventAggregator;
        private readonly ILayersManager _layersManager;

        public HandModel(ILayersManager layersManager)
        {
            // Comes from the shared event container, not from the constructor.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        public void NavigateTo(IImageDocument document)
        {
            _layersManager?.SetCurrentModeLayout(document);
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(true);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);
        }

        public void NavigateFrom()
        {
        }
    }
}
