// Stand-in for the Windows store service: this build carries no store client, so it answers that
// there is no store page, campaign, rating or update (never a purchase).
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Structures;

namespace Sydalin4.Models
{
    /// <summary>
    /// The Windows store as this build sees it: it carries no store client, so even a packaged
    /// install has no store page to open, no campaign id, no rating prompt and no store update.
    /// </summary>
    public class MSStoreHelper : IMSStoreHelper
    {
        public Task OpenApplicationPageAsync() => Task.CompletedTask;

        public Task<bool> RequestRateAndReviewAsync() => Task.FromResult(false);

        public Task<string> GetCampaignIdAsync() => Task.FromResult<string>(null);

        public Task<bool> CheckForAppUpdatesAsync() => Task.FromResult(false);

        public Task<bool> DownloadAppUpdatesAsync(Action<AppUpdateProgress> progressCallback) => Task.FromResult(false);

        public Task CancelAppUpdatesAsync() => Task.CompletedTask;
    }
}
