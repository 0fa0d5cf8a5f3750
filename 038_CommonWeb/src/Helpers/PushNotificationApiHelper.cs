/*
 * Gathers device, application and license details into a form dictionary and asks the push
 * endpoint for notification data. It returns the response from ISpecialWebHelper as is, which may
 * be null.
 */
namespace Common.Web.Helpers;

using Common.Infrastructure.Interfaces;
using Common.Localizer;
using Common.Web.DataModels.PushNotifications;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary />
internal class PushNotificationApiHelper : IPushNotificationApiHelper
{
    private readonly IApplicationInfo _applicationInfo;
    private readonly IHardwareHelper _hardwareHelper;
    private readonly ISpecialWebHelper _specialWebHelper;
    private readonly IOnlineUrls _onlineUrls;
    private readonly ILicenseChecker _licenseChecker;

    /// <summary />
    /// <param name="applicationInfo"></param>
    /// <param name="hardwareHelper"></param>
    /// <param name="specialWebHelper"></param>
    /// <param name="onlineUrls"></param>
    /// <param name="licenseChecker"></param>
    public PushNotificationApiHelper(IApplicationInfo applicationInfo, IHardwareHelper hardwareHelper,
        ISpecialWebHelper specialWebHelper, IOnlineUrls onlineUrls,
        ILicenseChecker licenseChecker)
    {
        _applicationInfo = applicationInfo;
        _hardwareHelper = hardwareHelper;
        _specialWebHelper = specialWebHelper;
        _onlineUrls = onlineUrls;
        _licenseChecker = licenseChecker;
    }

    /// <inheritdoc />
    public async Task<PushNotificationResponse?> GetNotificationDataAsync(int launchCount)
    {
        // The same hardware id is sent both as serial and as hardwareUUID.
        var uuid = _hardwareHelper.GetUserHID();
        var lang = Translator.Instance.GetCurrentCulture().Name;
        var bundle = _applicationInfo.BundleIdStr;
        // N10 formats the seconds with ten decimals and the current culture's group and decimal
        // separators, so 1234.5 becomes "1,234.5000000000" under an English culture.
        var sessionLengthStr = _applicationInfo.GetExecutingTimeInSeconds().ToString("N10");
        // Convert.ToInt32 on a bool yields 1 or 0, so trial is sent as "1" or "0".
        var trialStr = Convert.ToInt32(_licenseChecker.IsTrial).ToString();

        // buildVersion carries only the Revision part of AppVersion, and launch carries the launch
        // count the caller passes in.
        var data = new Dictionary<string, string>
        {
            { "serial", uuid },
            { "buildVersion", _applicationInfo.AppVersion.Revision.ToString() },
            { "appVersion", _applicationInfo.AppVersionShort },
            { "lang", lang },
            { "launch", launchCount.ToString() },
            { "hardwareUUID", uuid },
            { "sessionLength", sessionLengthStr },
            { "bundleId", bundle },
            { "trial", trialStr },
        };

        // The shared helper turns the dictionary into request data before it is posted to the
        // GetPush URL.
        var requestData = _specialWebHelper.BuildRequestData(data);

        return await _specialWebHelper.GetPushNotificationDataAsync(_onlineUrls.GetPush, requestData);
    }
}
