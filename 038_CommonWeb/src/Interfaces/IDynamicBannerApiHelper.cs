using System.Threading.Tasks;
using Common.Web.DataModels;

namespace Common.Web.Interfaces
{
    /// <summary>
    /// Fetches banner data, which may depend on how many times the app has launched.
    /// </summary>
    public interface IDynamicBannerApiHelper
    {
        /// <summary>
        /// Returns Dynamic banner responce.
        /// </summary>
        /// <param name="launchCount">Current launch count.</param>
        /// <returns>Data model.</returns>
        Task<DynamicBannerResponse> GetDynamicBannerDataResponceAsync(int launchCount);
    }
}
