/*
 * Turns each choice in a share or export action picker into a Prism event published on the
 * application-wide aggregator. It holds no state beyond the aggregator; the components subscribed
 * to those events do the actual work.
 */
using static Common.Infrastructure.Events.ExportEvents;
using static Common.Infrastructure.Events.PopupEvents;
using static Common.Infrastructure.Events.ShareEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Sharing.Models
{
    public class SelectActionModel
    {
        #region Fields

        /// <summary>
        /// Protected, so derived pickers can publish further events on the same aggregator.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region Constructors

        public SelectActionModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        #endregion

        public void ShareFacebook()
        {
            _eventAggregator.GetEvent<ShareToFacebook>().Publish(true);
        }

        public void ShareTwitter()
        {
            _eventAggregator.GetEvent<ShareToTwitter>().Publish(true);
        }

        public void ShareEmail()
        {
            _eventAggregator.GetEvent<ShareByEmail>().Publish(true);
        }

        public void Export()
        {
            _eventAggregator.GetEvent<OpenExportDialog>().Publish();
        }

        /// <summary>
        /// Publishes PopupActionSelectedEvent with true so that subscribers can close the picker
        /// popup.
        /// </summary>
        public void ClosePopup()
        {
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }
    }
}
