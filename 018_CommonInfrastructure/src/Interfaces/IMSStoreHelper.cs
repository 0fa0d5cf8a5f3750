/*
 * Wraps store actions asynchronously: opening the app page, requesting a rating, fetching a
 * campaign id, and checking for, downloading with a progress callback, or cancelling app updates.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Structures;

namespace Common.Infrastructure.Interfaces
{
    public interface IMSStoreHelper
    {
        Task OpenApplicationPageAsync();

        Task<bool> RequestRateAndReviewAsync();

        Task<string> GetCampaignIdAsync();

        Task<bool> CheckForAppUpdatesAsync();

        Task<bool> DownloadAppUpdatesAsync(System.Action<AppUpdateProgress> progressCallback);

        Task CancelAppUpdatesAsync();
    }
}
