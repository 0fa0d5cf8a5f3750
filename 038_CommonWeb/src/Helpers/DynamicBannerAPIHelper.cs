/*
 * Fetches marketing banner data for the current user and app launch. It gathers the hardware
 * identifier, the current UI culture name, the full app version, the bundle id, the license token
 * and the licensing app name. These go with the launch count into a string-keyed dictionary. The
 * special web helper turns that dictionary into request text and then sends it to the configured
 * banner URL, so both helper calls must run in that order. The class keeps no state beyond its
 * injected dependencies.
 */
using Common.Infrastructure.Interfaces;
using Common.Localizer;
using Common.Web.DataModels;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Common.Web.Helpers
{
    public class DynamicBannerApiHelper : IDynamicBannerApiHelper
    {
        private readonly IApplicationInfo _applicationInfo;
        private readonly IHardwareHelper _hardwareHelper;
        private readonly ISpecialWebHelper _specialWebHelper;
        private readonly IOnlineUrls _onlineUrls;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IHttpClientFactory _httpClientFactory;

        public DynamicBannerApiHelper(IApplicationInfo applicationInfo, IHardwareHelper hardwareHelper, ISpecialWebHelper specialWebHelper, IOnlineUrls onlineUrls, ILicenseChecker licenseChecker, IHttpClientFactory httpClientFactory)
        {
            _applicationInfo = applicationInfo;
            _hardwareHelper = hardwareHelper;
            _specialWebHelper = specialWebHelper;
            _onlineUrls = onlineUrls;
            _licenseChecker = licenseChecker;
            _httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// The launch count is sent as its decimal string under the "launch" key. Every value is
        /// read fresh on each call, so culture or token changes show up in the next request.
        /// </summary>
        public async Task<DynamicBannerResponse> GetDynamicBannerDataResponceAsync(int launchCount)
        {
            var serialNumber = _hardwareHelper.GetUserHID();
            var language = Translator.Instance.GetCurrentCulture().Name;
            var version = _applicationInfo.AppVersionFull;
            // The bundle id is cast to int before ToString, so its number is sent and not a member
            // name.
            var bundleId = ((int)_applicationInfo.BundleId).ToString();
            var token = _licenseChecker.GetUserToken();
            var appName = _applicationInfo.AppNameLicensing;

            var requestData = new Dictionary<string, string>
            {
                {"appVersion", version},
                {"bundleId", bundleId},
                {"lang", language},
                {"launch", launchCount.ToString()},
                {"serial", serialNumber},
                {"token", token},
                {"appName", appName}
            };

            // The dictionary keys become the parameter names in the request text that the helper
            // builds.
            string requestDataString = _specialWebHelper.BuildRequestData(requestData);
            return await _specialWebHelper.GetMarketingBannerDataAsync(_onlineUrls.DynamicBannerURL, requestDataString);
        }
    }
}
