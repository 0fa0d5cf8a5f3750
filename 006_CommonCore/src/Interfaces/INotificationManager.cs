using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Data for user notification.
    /// </summary>
    public interface INotificationManager
    {
        /// <summary>
        /// Show welcome notification.
        /// </summary>
        void SendWelcomeNotification();

        /// <summary>
        /// Send export notification.
        /// </summary>
        void SendExportNotification();

        /// <summary>
        /// Deferred export notification.
        /// </summary>
        public void SendDeferredExportNotification(DateTime notificationDate);

        /// <summary>
        /// Send custom notification.
        /// </summary>
        /// <param name="head">Notification head.</param>
        /// <param name="text">Notification text.</param>
        public void SendDeferredNotification(string head, string text, DateTime notificationDate); 
    }
}
