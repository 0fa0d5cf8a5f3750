using System.Threading.Tasks;
using Common.Web.DataModels.PushNotifications;

namespace Common.Web.Interfaces
{
    public interface IPushNotificationApiHelper
    {
        /// <summary>
        /// Get notification data from a remote service.
        /// </summary>
        /// <param name="launchCount">Current launch count.</param>
        /// <returns>Notification data.</returns>
        Task<PushNotificationResponse> GetNotificationDataAsync(int launchCount);
    }
}
