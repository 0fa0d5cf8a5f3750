/*
 * Adds logging around the inherited analytics send. Before the send, it reports the payload and
 * current session token to the analytics logger. After the send, it reports them again together
 * with the send result, which it returns unchanged.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Settings;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.ImageProcessing;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common.Web.Helpers.Hardware
{
    internal class AnalyticsHelperWithLog : AnalyticsHelper
    {
        /// <summary>
        /// May be null; every use goes through ?., so logging is simply skipped.
        /// </summary>
        private IAnalyticsLogger _analyticsLogger;
        private readonly ISpecialWebHelper _specialWebHelper;

        public AnalyticsHelperWithLog(IHardwareHelper hardwareHelper,
                                  IInstallerSettings installerSettings,
                                  IAnalyticsLogger analyticsLogger,
                                  IOnlineUrls onlineUrls,
                                  IPluginHelper pluginHelper,
                                  ISpecialWebHelper specialWebHelper,
                                  IOfflineAnalytic offlineAnalytic,
                                  IApplicationInfo applicationInfo,
                                  ILicenseChecker licenseChecker,
                                  IImageComposerStorage imageComposerStorage,
                                  TokenProvider userTokenProvider)
            : base(hardwareHelper)
        {
            _analyticsLogger = analyticsLogger;
            _specialWebHelper = specialWebHelper;
        }

        protected override async Task<bool> SendAnalyticsAsync(Dictionary<string, string> dict, string url)
        {
            // When the logger is null, the ?. call also skips evaluating its arguments, so
            // SessionToken is not read.
            _analyticsLogger?.Sent(dict, _specialWebHelper.SessionToken);
            var result = await base.SendAnalyticsAsync(dict, url).FreeContext();
            // SessionToken is read again after the await, so the two log entries can carry
            // different tokens if it changed in the meantime.
            _analyticsLogger?.Received(dict, _specialWebHelper.SessionToken, result);
            return result;
        }
    }
}
