/*
 * Publishes ReadyForImagesLoading on demand, the same event the other managers raise after catalog
 * changes.
 */
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DAMEvents;

namespace Sydalin.DAM.Core.Managers
{
    public class GalleryManager
    {
        public void RaiseReadyForImagesLoading() =>
            EventContainer.EventInstance.EventAggregator.GetEvent<ReadyForImagesLoading>().Publish();
    }
}
