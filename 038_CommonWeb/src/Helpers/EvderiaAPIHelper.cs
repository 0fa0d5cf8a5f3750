/*
 * Builds query-string links for browser and web-view pages and sends account, licensing, feedback,
 * survey, voting and generative-image requests to the application's web services. Most methods
 * collect the same identity fields into a string dictionary: the hardware id from IHardwareHelper,
 * the licensing app name, the full version, the bundle id and the current UI culture name. For a
 * link, that dictionary goes to GetUrlAndParamsLink; for a network call, it goes to
 * ISpecialWebHelper.BuildRequestData and then to the matching send method on that helper.
 * Authenticated calls add a bearer Authorization header built by GetAuthHeaderValue, and
 * generative calls also add a fresh X-Request-Id. Only the vote and NPS checks use the static
 * HttpClient directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer;
using Common.Localizer.Helpers;
using Common.Web.Cloud.DataModels;
using Common.Web.DataModels;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web.Interfaces;
using Common.Web.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Apart from the injected helpers, the class keeps no mutable state. Each call reads the
    /// hardware id, the culture and the app info afresh, so a language switch shows up in the next
    /// link or request built.
    /// </summary>
    public class EvderiaAPIHelper
    {
        #region Constants

        /// <summary>
        /// One client shared by every instance and used only by SendVote and GetShowNps. All other
        /// traffic goes through _specialWebHelper or _genAPIHelper.
        /// </summary>
        private static readonly HttpClient HttpClient = new HttpClient();

        /// <summary>
        /// Header name that always carries a value built by GetAuthHeaderValue.
        /// </summary>
        private const string AuthorizationTag = "Authorization";
        /// <summary>
        /// Header that carries a new GUID for each generative request. The same GUID is written to
        /// the log, so a log line can be matched to its request.
        /// </summary>
        private const string GenRequestIdTag = "X-Request-Id";

        /// <summary>
        /// Key for the hardware id in most links and in the license and logout bodies. The Chinese
        /// activation request uses AddressParam for the same value, and the vote and NPS calls use
        /// UIDParam.
        /// </summary>
        private const string HardwareUUIDParam = "hardwareUUID";
        private const string UIDParam = "uid";
        private const string PhotoUUID = "photoUUID";
        private const string AppNameParam = "appName";
        private const string PlatformParam = "platform";
        private const string OSParam = "os";
        private const string LanguageParam = "lang";
        private const string LicenseParam = "license";
        private const string TokenParam = "token";
        private const string AppVersionParam = "appVersion";
        private const string LoginParam = "login";
        /// <summary>
        /// Sent under LoginParam only by the activation, feedback and feature-feedback view links.
        /// </summary>
        private const string LoginValue = "browser";
        /// <summary>
        /// Filled by GetAuthHeaderValue with the user token as the only argument.
        /// </summary>
        private const string AuthHeaderValueFormat = "Bearer {0}";
        
        private const string BundleId = "bundleId";
        private const string Rating = "rating";
        private const string CheckoutParam = "checkout";
        private const string CategoryParam = "category";
        private const string CampaignIdParam = "campaignID";
        private const string SerialParam = "serial";
        private const string EmailParam = "email";
        /// <summary>
        /// Key under which GetChineseActivationUserDataAsync sends the hardware id.
        /// </summary>
        private const string AddressParam = "addres";
        /// <summary>
        /// Used only in the Chinese activation request, always with the same fixed value.
        /// </summary>
        private const string UserApiParam = "userApi";

        private const string FeatureName = "featureName";
        private const string Like = "like";
        private const string Feedback = "feedback";
        private const string Image = "image";
        /// <summary>
        /// Key under which GetWebPageUrl sends the album id.
        /// </summary>
        private const string GUID = "GUID";
        
        private const string TotalImages = "totalImages";
        /// <summary>
        /// Paired with a lowercase "true" or "false" in GetUploadWebPageUrl.
        /// </summary>
        private const string IsExistingSpace = "isExistingSpace";

        
        /// <summary>
        /// Sent under OSParam in the web-view links and in the activation and feedback requests,
        /// and under PlatformParam in GetWebConfigurationAsync.
        /// </summary>
        private const string SystemValue = "win";
        

        #endregion

        #region Private fields

        /// <summary>
        /// Source of the hardware id for most methods. GetUserHID gives the default id, and GetHID
        /// gives the id for a specific generator.
        /// </summary>
        private readonly IHardwareHelper _hardwareHelper;
        private readonly IOnlineUrls _onlineUrls;
        /// <summary>
        /// Consulted only in store builds, for the campaign id added to license request bodies.
        /// </summary>
        private readonly IMSStoreHelper _msStoreHelper;
        /// <summary>
        /// Turns dictionaries into request bodies and performs most of the network calls, returning
        /// parsed models or raw body and status pairs.
        /// </summary>
        private readonly ISpecialWebHelper _specialWebHelper;
        private readonly IApplicationInfo _applicationInfo;
        /// <summary>
        /// Its Options are read at call time for the producer and subscription URLs, so changed
        /// options take effect on the next generative call.
        /// </summary>
        private readonly IGenOptionsLoader _genOptionsLoader;
        /// <summary>
        /// Built in the constructor rather than injected. It handles the by-id generative fetch and
        /// builds generative request data.
        /// </summary>
        private readonly GenAPIHelper _genAPIHelper;

        #endregion

        #region Ctors

        /// <summary>
        /// API helper
        /// </summary>
        /// <param name="hardwareHelper"></param>
        /// <param name="onlineUrls"></param>
        /// <param name="msStoreHelper"></param>
        /// <param name="specialWebHelper"></param>
        /// <param name="applicationInfo"></param>
        /// <param name="genOptionsLoader"></param>
        public EvderiaAPIHelper(
            IHardwareHelper hardwareHelper,
            IOnlineUrls onlineUrls,
            IMSStoreHelper msStoreHelper,
            ISpecialWebHelper specialWebHelper,
            IApplicationInfo applicationInfo,
            IGenOptionsLoader genOptionsLoader)
        {
            _hardwareHelper = hardwareHelper;
            _onlineUrls = onlineUrls;
            _msStoreHelper = msStoreHelper;
            _specialWebHelper = specialWebHelper;
            _applicationInfo = applicationInfo;
            _genOptionsLoader = genOptionsLoader;
            // Gets the same options loader and app info as this class, so both helpers see one
            // configuration.
            _genAPIHelper = new GenAPIHelper(genOptionsLoader,applicationInfo);
        }

        #endregion

        #region Chinese Activation

        /// <summary>
        /// Get Activation Info model for Chinese Platform
        /// </summary>
        /// <param name="email">email</param>
        /// <param name="activationCode">activation Code</param>
        /// <returns></returns>
        public async Task<ActivationChineseDataModel> GetChineseActivationUserDataAsync(string email,
            string activationCode)
        {
            // Sent under AddressParam rather than HardwareUUIDParam in this request.
            var hid = _hardwareHelper.GetUserHID();
            var appName = _applicationInfo.AppNameLicensing;
            var lang = Translator.Instance.GetCurrentCulture().Name;
            var dict = new Dictionary<string, string>
            {
                [SerialParam] = activationCode,
                [EmailParam] = email,
                [AppNameParam] = appName,
                [AddressParam] = hid,
                [AppVersionParam] = _applicationInfo.AppVersionFull,
                [OSParam] = SystemValue,
                [LanguageParam] = lang,
                [BundleId] = _applicationInfo.BundleIdStr,
                [UserApiParam] = "2"
            };

            // The body built here is passed unchanged to GetChineseUserDataResponseAsync, which
            // performs the call and returns the parsed model.
            var type = _specialWebHelper.BuildRequestData(dict);
            var response = await _specialWebHelper.GetChineseUserDataResponseAsync(type);

            return response;
        }

        #endregion

        #region Activation Webview

        /// <summary>
        /// Get Activation Web View Url
        /// </summary>
        /// <returns>Url</returns>
        public string GetActivationViewUrl(string userToken)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            // Collection-initializer entries call Add, which throws on a repeated key. That is why
            // each constant appears once per dictionary here and in the link builders below.
            var program = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr},
                {LoginParam, LoginValue}
            };

            // An empty or null token is left out entirely, so a signed-out user gets a link with
            // no token key at all rather than "token=".
            if (!string.IsNullOrEmpty(userToken))
                program.Add(TokenParam, userToken);

            // Store builds open a separate activation page. The query parameters are the same
            // either way.
            var link = _applicationInfo.IsWindowsStore
                ? _onlineUrls.ActivationViewWinStore
                : _onlineUrls.ActivationView;
            var url = GetUrlAndParamsLink(link, program);
            return url;
        }

        #endregion

        #region Marketplace Licenses Viewer

        /// <summary>
        /// Get Licenses List Url
        /// </summary>
        /// <returns>Url</returns>
        public string GetLicensesListUrl(string userToken)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            // Same fields as the activation link but without LoginParam, and one URL whatever the
            // build type.
            var program = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr},
            };

            if (!string.IsNullOrEmpty(userToken))
                program.Add(TokenParam, userToken);

            var link = _onlineUrls.ShowListLicenses;
            var url = GetUrlAndParamsLink(link, program);
            return url;
        }

        #endregion

        #region  Feedback

        public string GetFeedbackViewUrl(string userToken)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            // Here the token is added even when null or empty. WebUtility.UrlEncode(null) returns
            // null, and concatenation turns that into an empty value, giving "token=" in the
            // query.
            var program = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {TokenParam, userToken},
                {AppNameParam, appName},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr},
                {LoginParam, LoginValue}
            };

            var link = _onlineUrls.FeedbackUrl;
            var url = GetUrlAndParamsLink(link, program);
            return url;
        }

        /// <summary>
        /// Builds the feedback link plus the feature name and like value. The feature name is
        /// passed through Translate() first, so the page receives the current-language text; the
        /// like string is sent as given.
        /// </summary>
        public string GetFeatureFeedbackViewUrl(string userToken, string featureName, string like)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            var program = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {TokenParam, userToken},
                {AppNameParam, appName},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr},
                {LoginParam, LoginValue},
                {FeatureName, featureName.Translate()},
                {Like, like}
            };

            var link = _onlineUrls.FeatureFeedbackViewUrl;
            var url = GetUrlAndParamsLink(link, program);
            return url;
        }

        /// <summary>
        /// Sends feedback as a request body to FeatureFeedbackUrl with a bearer header. The result
        /// is whatever GetFeedbackResponseResultAsync parses from the response.
        /// </summary>
        public async Task<FeedbackResponseDataModel> SubmitFeedback(string userToken, FeedbackDataModel dataModel, string image, string imageGuid)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;
            var appName = _applicationInfo.AppNameLicensing;
            
            // Indexer-style initializers assign rather than add, so a key repeated here would
            // overwrite its earlier value instead of throwing.
            var dict = new Dictionary<string, string>
            {
                [HardwareUUIDParam] = hwId,
                [TokenParam] = userToken,
                [AppNameParam] = appName,
                [OSParam] = SystemValue,
                [LanguageParam] = lang,
                [AppVersionParam] = _applicationInfo.AppVersionFull,
                [BundleId] = _applicationInfo.BundleIdStr,
                [Feedback] = dataModel.FeedbackText,
                [PhotoUUID] = imageGuid,
                [FeatureName] = dataModel.FeatureName,
                [Like] = dataModel.Like
            };
            // The encoded image is attached only when present, so text-only feedback carries no
            // image key.
            if (!string.IsNullOrEmpty(image))
                dict.Add(Image, image);
            
            var type = _specialWebHelper.BuildRequestData(dict);
            var url = _onlineUrls.FeatureFeedbackUrl;
            // Headers go to the helper as a plain dictionary, with the bearer token and a JSON
            // content type.
            var response = await _specialWebHelper.GetFeedbackResponseResultAsync(url, type, new Dictionary<string, string>
            {
                [AuthorizationTag] = GetAuthHeaderValue(userToken), ["Content-Type"] = "application/json"
            });
            
            return response;
        }
        
        #endregion

        #region VoteNps

        public string GetSurveyViewUrl(string userToken)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            // The token is always included here, even when empty, unlike the activation and
            // licenses links.
            var program = new Dictionary<string, string>
            {
                {TokenParam, userToken},
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr}
            };

            var link = _onlineUrls.Survey;
            var url = GetUrlAndParamsLink(link, program);
            return url;
        }

        #endregion

        #region Extensions Shop

        /// <summary>
        /// Get Shop View Url
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="link"></param>
        /// <param name="withCheckout"></param>
        /// <param name="assetGuid"></param>
        /// <returns></returns>
        public string GetExtensionsShopViewUrl(string userToken, string link, bool withCheckout,
            string assetGuid = null, string category = null)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            // The asset id becomes an extra path segment before the query. For example, link L
            // with assetGuid "g1" gives "L/g1?token=…".
            if (!string.IsNullOrEmpty(assetGuid))
                link = link + '/' + assetGuid;
            var program = new Dictionary<string, string>
            {
                {TokenParam, userToken},
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr}
            };

            // Only a true flag adds the key, so a false flag leaves checkout out rather than
            // sending "false".
            if (withCheckout)
                program.Add(CheckoutParam, "true");
            // Category is optional and is left out when null or empty.
            if (!string.IsNullOrEmpty(category))
                program.Add(CategoryParam, category);

            var url = GetUrlAndParamsLink(link, program);
            return url;
        }

        #endregion

        #region Webview Management

        /// <summary>
        /// Get Change Password web page url
        /// </summary>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public string GetChangePasswordUrl(string userToken)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            var program = new Dictionary<string, string>
            {
                {TokenParam, userToken},
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {BundleId, _applicationInfo.BundleIdStr}
            };

            // The change-password link is built on AccountCongratulationsViewURL, with the same
            // fields as the purchase and upgrade links.
            var url = GetUrlAndParamsLink(_onlineUrls.AccountCongratulationsViewURL, program);
            return url;
        }

        /// <summary>
        /// Get Purchase web page URL
        /// </summary>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public string GetPurchaseUrl(string userToken)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            var program = new Dictionary<string, string>
            {
                {TokenParam, userToken},
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {BundleId, _applicationInfo.BundleIdStr}
            };

            // Store builds use their own purchase page. The parameters are identical either way.
            var link = _applicationInfo.IsWindowsStore
                ? _onlineUrls.PurchaseWinStore
                : _onlineUrls.Purchase;
            var url = GetUrlAndParamsLink(link, program);
            return url;
        }

        /// <summary>
        /// Get Upgrade web page URL
        /// </summary>
        /// <param name="userToken">User token</param>
        /// <param name="isFreemium">Is free Edition user or not</param>
        /// <returns></returns>
        public string GetUpgradeUrl(string userToken, bool isFreemium)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            var program = new Dictionary<string, string>
            {
                {TokenParam, userToken},
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {BundleId, _applicationInfo.BundleIdStr}
            };

            // Free-edition users are sent to a separate upgrade page with the same parameters.
            var link = isFreemium ? _onlineUrls.UpgradeFreemium : _onlineUrls.Upgrade;
            var url = GetUrlAndParamsLink(link, program);
            return url;
        }


        /// <summary>
        /// Get Upload App web page URL
        /// </summary>
        /// <param name="albumId">Album to share</param>
        /// <returns></returns>
        public string GetWebPageUrl(string albumId)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            // No token is sent; the album is identified only by the GUID key next to the device
            // fields.
            var program = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {AppNameParam,      appName},
                {AppVersionParam,   _applicationInfo.AppVersionFull},
                {OSParam,           SystemValue},
                {LanguageParam, lang},
                {BundleId,          _applicationInfo.BundleIdStr},
                {GUID, albumId}
            };

            var url = GetUrlAndParamsLink(_onlineUrls.WebPage, program);
            return url;
        }

        /// <summary>
        /// Get Upload Web page URL
        /// </summary>
        /// <param name="imageCount">number of images</param>
        /// <param name="isExistingSpace">does the account already have some space allocated</param>
        /// <returns></returns>
        public string GetUploadWebPageUrl(int imageCount, bool isExistingSpace)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            var program = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {BundleId, _applicationInfo.BundleIdStr},
                {TotalImages, imageCount.ToString()},
                {IsExistingSpace, isExistingSpace.ToString().ToLower()}
            };

            var url = GetUrlAndParamsLink(_onlineUrls.UploadWebPage, program);
            return url;
        }

        /// <summary>
        /// Get Membership Promo web page URL
        /// </summary>
        /// <returns></returns>
        public string GetMembershipPromoUrl()
        {
            // Returned as configured, with no query parameters added.
            return _onlineUrls.MembershipPromo;
        }

        /// <summary>
        /// Get Referral web page URL
        /// </summary>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public string GetReferralPageUrl(string userToken)
        {
            // Only the token is attached, giving L?token=<encoded token>.
            var dict = new Dictionary<string, string>
            {
                [TokenParam] = userToken
            };
            var url = GetUrlAndParamsLink(_onlineUrls.ReferralPage, dict);
            return url;
        }

        /// <summary>
        /// Get Overdue Subscription web page URL
        /// </summary>
        /// <param name="url"></param>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public string GetOverdueSubscriptionUrl(string url, string userToken)
        {
            var hwId = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;

            var appName = _applicationInfo.AppNameLicensing;
            var program = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {AppNameParam, appName},
                {OSParam, SystemValue},
                {LanguageParam, lang},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr}
            };

            // As in the activation link, an empty token is omitted rather than sent blank.
            if (!string.IsNullOrEmpty(userToken))
                program.Add(TokenParam, userToken);

            url = GetUrlAndParamsLink(url, program);
            return url;
        }

        #endregion

        #region Send Rating & Need NPS data

        /// <summary>
        /// Send Store rating and nps info
        /// </summary>
        /// <param name="rating">Store rating</param>
        public async Task SendVote(int rating)
        {
            // Posts the store rating with the bundle id, hardware id under "uid" and app version,
            // as a form-encoded body.
            var hwId = _hardwareHelper.GetUserHID();
            var dict = new Dictionary<string, string>
            {
                {BundleId, _applicationInfo.BundleIdStr},
                {Rating, rating.ToString()},
                {UIDParam, hwId},
                {AppVersionParam, _applicationInfo.AppVersionFull}
            };

            var message = new HttpRequestMessage(HttpMethod.Post, _onlineUrls.VotingUrl)
            {
                Content = new FormUrlEncodedContent(dict)
            };
            
            // TryAddWithoutValidation skips header-format checks, so the agent string built by
            // SpecialWebHelper.CreateUserAgent is sent as is. Its boolean result is not checked.
            message.Headers.TryAddWithoutValidation("User-Agent", SpecialWebHelper.CreateUserAgent(_applicationInfo));

            // Every exception is swallowed and the response status is never read, so the caller
            // cannot tell whether the vote arrived. A failed vote never interrupts the caller.
            try
            {
                await HttpClient.SendAsync(message);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks the server whether the NPS prompt should appear and returns false whenever the
        /// answer cannot be had.
        /// </summary>
        public async Task<bool> GetShowNps()
        {
            var isVisible = false;

            // Chinese builds never contact the server and always get false.
            if (!_applicationInfo.IsChineseVersion)
            {
                var dataUrl = GetShowNpsUrl();
                var message = new HttpRequestMessage(HttpMethod.Get, dataUrl);
                message.Headers.TryAddWithoutValidation("User-Agent", SpecialWebHelper.CreateUserAgent(_applicationInfo));

                try
                {
                    var answer = await HttpClient.SendAsync(message).FreeContext();

                    var content = await answer.Content.ReadAsStringAsync().FreeContext();

                    // JObject.Parse throws on a body that is not a JSON object, for example an
                    // HTML error page. The catch below turns that into false.
                    var json = JObject.Parse(content);

                    // {"visible":true} gives true. A body with no "visible" key, such as {}, gives
                    // false through the null-conditional and ?? fallback.
                    isVisible = json["visible"]?.ToObject<bool>() ?? false;
                }
                catch (Exception)
                {
                }
            }

            return isVisible;
        }

        /// <summary>
        /// A GET query on ShowNpsUrl carrying only the bundle id, the hardware id as "uid" and the
        /// version. It sends no language or token.
        /// </summary>
        private string GetShowNpsUrl()
        {
            var hwId = _hardwareHelper.GetUserHID();
            var dict = new Dictionary<string, string>
            {
                {BundleId, _applicationInfo.BundleIdStr},
                {UIDParam, hwId},
                {AppVersionParam, _applicationInfo.AppVersionFull}
            };

            var url = GetUrlAndParamsLink(_onlineUrls.ShowNpsUrl, dict);
            return url;
        }

        #endregion

        #region Survey Banner

        /// <summary>
        /// Builds the survey request body. Here the bundle is sent as the numeric value of the
        /// BundleId enum, not BundleIdStr as elsewhere.
        /// </summary>
        private string GetSurveyData(string token)
        {
            var uid = _hardwareHelper.GetUserHID();
            var lang = Translator.Instance.GetCurrentCulture().Name;
            var version = _applicationInfo.AppVersionFull;
            // The enum is cast to int and formatted as a decimal string, so the server receives a
            // number.
            var bundle = ((int)_applicationInfo.BundleId).ToString();

            var dict = new Dictionary<string, string>
            {
                {BundleId, bundle},
                {AppVersionParam, version},
                {LanguageParam, lang},
                {HardwareUUIDParam, uid},
                {TokenParam, token}
            };

            var str = _specialWebHelper.BuildRequestData(dict);
            return str;
        }

        /// <summary>
        /// Returns the Survey Banner Data
        /// </summary>
        /// <returns></returns>
        public async Task<SurveyBannerData> GetSurveyBannerAsync(string token)
        {
            // When offline, the method returns null at once without attempting the request or
            // logging.
            if (!_specialWebHelper.IsNetworkAvailable())
                return null;

            try
            {
                var url = _onlineUrls.SurveyApi;

                var data = GetSurveyData(token);

                var header = new Dictionary<string, string>
                {
                    ["Content-Type"] = "application/json"
                };
                
                var response = await _specialWebHelper.GetSurveyResponseResultAsync(url, data, header).FreeContext();
                
                // Only an exact, case-sensitive "success" status yields data. Any other status, or
                // a null response, returns null.
                if (response?.Status == "success")
                    return response.Result; 

                return null;
            }
            catch (Exception e)
            {
                // Failures are logged as warnings and turned into null, so the banner never throws
                // to its caller.
                Log.Warning("Survey banner show error: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Reports one survey action, such as a click or dismissal, with the survey id, the token
        /// and the launch count. Errors from the send are not caught here, unlike
        /// GetSurveyBannerAsync.
        /// </summary>
        public async Task SendSurveyInteractionAsync(string surveyId, string interaction, string token, int launchNumber)
        {
            var hwId = _hardwareHelper.GetUserHID();
            // The campaign key is the literal "campaignId", which differs in case from
            // CampaignIdParam ("campaignID"), so the two are not interchangeable.
            var dict = new Dictionary<string, string>()
            {
                {HardwareUUIDParam, hwId},
                {"campaignId", surveyId},
                {"action", interaction},
                {TokenParam, token},
                {BundleId, _applicationInfo.BundleIdStr},
                {"launch", launchNumber.ToString()}
            };
            var header = new Dictionary<string, string>()
            {
                ["Content-Type"] = "application/json"
            };

            var data = _specialWebHelper.BuildRequestData(dict);
            var url = _onlineUrls.SurveyInteractionApi;

            // The status and body returned by SendRequestAsync are discarded; only an exception
            // tells the caller something went wrong.
            await _specialWebHelper.SendRequestAsync(HttpMethod.Post, url, data, header, "application/x-www-form-urlencoded");
        }
        
        #endregion

        #region Account Processing

        /// <summary>
        /// Get User License Data
        /// </summary>
        /// <param name="userData">user data</param>
        /// <returns></returns>
        public async Task<UserResponseDataModel> GetUserLicenseDataAsync(UserData userData)
        {
            // This starts empty, so the license-lookup branch sends no Authorization header.
            var header = new Dictionary<string, string>();
            string url;
            // With new user data or no activation code, the lookup goes to UserInfo with the
            // bearer token. Otherwise it goes to UserInfoByLicense without one.
            // GetLicenseRequestDataAsync uses the same test to decide on the license field.
            if (userData.IsNewUserData() || string.IsNullOrEmpty(userData.ActivationCode))
            {
                url = _onlineUrls.UserInfo;
                header.Add(AuthorizationTag, GetAuthHeaderValue(userData.UserToken));
            }
            else
            {
                url = _onlineUrls.UserInfoByLicense;
            }

            var data = await GetLicenseRequestDataAsync(userData);
            var response = await _specialWebHelper.GetUserResponseResultAsync(url, data, header);

            return response;
        }

        /// <summary>
        /// Log Out user from account manager
        /// </summary>
        /// <param name="userData"></param>
        /// <returns></returns>
        public async Task<LogOutResponseDataModel> LogOutUserAsync(UserData userData)
        {
            // Logs out with the bearer token and a body holding the device and app fields for the
            // user's own hardware-id generator.
            var url = _onlineUrls.LogOut;
            var header = new Dictionary<string, string>
            {
                [AuthorizationTag] = GetAuthHeaderValue(userData.UserToken)
            };
            var data = GetLogOutRequestData(userData);
            var response = await _specialWebHelper.GetLogoutResponseResultAsync(url, data, header);

            return response;
        }

        /// <summary>
        /// Check user authentication logic
        /// </summary>
        /// <param name="userData"></param>
        /// <returns></returns>
        public async Task<WebApiResult<UserAuthDataModel>> GetUserAuthResultAsync(UserData userData)
        {
            // Checks the token with a bearer header and the same body as the license lookup,
            // returning the helper's wrapped result.
            var header = new Dictionary<string, string>
            {
                [AuthorizationTag] = GetAuthHeaderValue(userData.UserToken)
            };
            var data = await GetLicenseRequestDataAsync(userData);
            var url = _onlineUrls.UserAuthURL;

            var response = await _specialWebHelper.GetUserAuthResultAsync(url, data, header);
            return response;
        }

        #endregion

        #region Vibrance Gen methods

        /// <summary>
        /// Starts a generative job. It returns the producer's answer model with the HTTP status,
        /// and the answer is later passed to GetGenDataByIdAsync.
        /// </summary>
        public async Task<(GenerativeRequestAnswerModel, HttpStatusCode)> GetGenDataAsync(string token, GenApiRequest request)
        {
            var requestId = Guid.NewGuid().ToString();
            var header = new Dictionary<string, string>
            {
                [GenRequestIdTag] = requestId,
                [AuthorizationTag] = GetAuthHeaderValue(token)
            };
            
            // GenAPIHelper converts the request into the payload object; its Seed is logged next
            // to the request id.
            var data = _genAPIHelper.GetGenApiRequestData(request); 
            // Written fully qualified because JsonSerializer exists in both System.Text.Json and
            // Newtonsoft.Json, which are both imported, so the short name would be ambiguous.
            var serialized = System.Text.Json.JsonSerializer.Serialize(data);

            Log.Info($"GetGenData Request :: X-REQUEST-ID: {requestId}; SEED: {data.Seed}");
            // Read from the options on every call rather than cached.
            var url = _genOptionsLoader.Options.ProducerURL;

            var response = await _specialWebHelper.GetGenerativeRequestIdAsync(url, serialized, header);

            return response;
        }

        /// <summary>
        /// Fetches the web configuration as a raw body and status pair. The caller does its own
        /// parsing and status checks.
        /// </summary>
        public async Task<(string, HttpStatusCode )> GetWebConfigurationAsync(string token)
        {
            var header = new Dictionary<string, string>
            {
                [AuthorizationTag] = GetAuthHeaderValue(token)
            };

            // Here the system value goes under "platform", not "os" as in the other requests.
            var dataDict = new Dictionary<string, string>
            {
                [AppNameParam] = _applicationInfo.AppNameLicensing,
                [AppVersionParam] = _applicationInfo.AppVersionFull,
                [PlatformParam] = SystemValue
            };

            var content = _specialWebHelper.BuildRequestData(dataDict);

            var url = _onlineUrls.WebConfigurationURL;
            var response = await _specialWebHelper.SendRequestAsync(HttpMethod.Post, url, content, header, "application/x-www-form-urlencoded");
            return response;
        }

        public async Task<RestorationResponseDataModel> GetRestorationDataAsync(string token,
            PhotoRestorationRequest request)
        {
            var requestId = Guid.NewGuid().ToString();
            var header = new Dictionary<string, string>
            {
                [GenRequestIdTag] = requestId,
                [AuthorizationTag] = GetAuthHeaderValue(token),
                ["Content-Type"] = "application/json"
            };

            // The request is serialized as given, with no conversion step such as
            // GetGenApiRequestData.
            var serialized = System.Text.Json.JsonSerializer.Serialize(request);

            var url = _onlineUrls.RestorationApiURL;

            var response = await _specialWebHelper.GetRestorationAsync(url, serialized, header);

            return response;
        }
        

        /// <summary>
        /// Fetches the result of a generative job started by GetGenDataAsync, using the JWT and id
        /// from its answer. The call can be cancelled through the token.
        /// </summary>
        public async Task<GenerativeResult> GetGenDataByIdAsync(GenerativeRequestAnswerModel eraseIdRequestData, CancellationToken cancellationToken)
        {
            var requestId = Guid.NewGuid().ToString();
            // No Authorization header is sent here; the job's JWT travels in the body built by
            // GetGenRequestData.
            var header = new Dictionary<string, string> {[GenRequestIdTag] = requestId};

            Log.Info("GetGenDataById Request :: X-REQUEST-ID: " + requestId);

            var content = GetGenRequestData(eraseIdRequestData);
            var url = _genOptionsLoader.Options.SubscriptionURL;
            var response = await _genAPIHelper.GetGenDataByIdAsync(url, content, header, cancellationToken);
            return response;
        }
        #endregion

        /// <summary>
        /// For Web Extension
        /// </summary>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public async Task<string> GetUserJson(string userToken)
        {
            // Returns the raw user JSON from UserInfo for the web extension, authorized by the
            // bearer token.
            var headers = new Dictionary<string, string>
            {
                [AuthorizationTag] = GetAuthHeaderValue(userToken)
            };

            // A fresh UserData with only the generator set: the body carries the hardware id for
            // that generator and no known activation code.
            var data = new UserData();
            // The latest hardware-id generation method from settings is used, so the id matches
            // what newer sign-ins register.
            data.HardwareInfoGenerator = SettingsHelper.Instance.GetLatestHwIdGenerationMethod();
            var content = await GetLicenseRequestDataAsync(data);
            var response = await _specialWebHelper.GetUserJsonAsync(_onlineUrls.UserInfo, content, headers);
            return response;
        }

        public async Task<string> GetMarketplaceArrivalsJson(string userToken)
        {
            var headers = new Dictionary<string, string>
            {
                [AuthorizationTag] = GetAuthHeaderValue(userToken)
            };

            // Same body as GetUserJson, sent to MarketplaceArrivals; the raw JSON is returned for
            // GetMarketplaceArrivalsDataModel.
            var data = new UserData();
            data.HardwareInfoGenerator = SettingsHelper.Instance.GetLatestHwIdGenerationMethod();
            var content = await GetLicenseRequestDataAsync(data);
            var response = await _specialWebHelper.GetUserJsonAsync(_onlineUrls.MarketplaceArrivals, content, headers);
            return response;
        }

        #region API helper methods

        /// <summary>
        /// Convert JSON to object
        /// </summary>
        /// <param name="param">string JSON param</param>
        /// <returns></returns>
        public static UserResponseDataModel GetUserResponseDataModel(string param)
        {
            // Newtonsoft returns null for the input "null" and throws on malformed JSON. Callers
            // get no null-or-empty guard here.
            var json = JsonConvert.DeserializeObject<UserResponseDataModel>(param);
            return json;
        }
        public static CallbackSizeDataModel GetSizeDataModel(string param)
        {
            var json = JsonConvert.DeserializeObject<CallbackSizeDataModel>(param);
            return json;
        }


        /// <summary>
        /// Convert JSON to object
        /// </summary>
        /// <param name="param">string JSON param</param>
        /// <returns></returns>
        public MarketplaceArrivalsDataModel GetMarketplaceArrivalsDataModel(string param)
        {
            // Uses no instance state, but is an instance method, unlike the static converters
            // above.
            var json = JsonConvert.DeserializeObject<MarketplaceArrivalsDataModel>(param);
            return json;
        }

        /// <summary>
        /// The link with the web-view token added, so the page opens for the signed-in user.
        /// </summary>
        public string GetWebViewUrl(string webViewToken, string link)
        {
            // For example, token "t 1" on link L gives "L?t…" as "L?token=t+1", since the value is
            // URL-encoded and a space becomes '+'.
            return GetUrlAndParamsLink(link, new Dictionary<string, string> { { TokenParam, webViewToken } });
        }

        /// <summary>
        /// Null when the server refuses or cannot be reached.
        /// </summary>
        public async Task<string> GetWebViewTokenAsync(string userToken)
        {
            var header = new Dictionary<string, string> { [AuthorizationTag] = GetAuthHeaderValue(userToken) };
            // Posts an empty form body; the bearer header alone identifies the user.
            var (response, status) = await _specialWebHelper.SendRequestAsync(HttpMethod.Post, _onlineUrls.WebViewTokenURL, string.Empty, header, "application/x-www-form-urlencoded");
            // A non-200 status or an empty body ends here with null, before any parsing.
            if (status != HttpStatusCode.OK || string.IsNullOrEmpty(response))
            {
                return null;
            }

            var auth = JsonConvert.DeserializeObject<UserAuthDataModel>(response);
            // A null model or an IsSuccessful that is not true both give null. The token is
            // returned only on explicit success.
            return auth?.IsSuccessful == true ? auth.Token : null;
        }

        public async Task<QuestionnaireAnswersResponse> GetQuestionnaireAnswersAsync(string userToken)
        {
            var header = new Dictionary<string, string> { [AuthorizationTag] = GetAuthHeaderValue(userToken) };
            // A GET with no body; the content type is passed along for the helper to apply.
            var (response, status) = await _specialWebHelper.SendRequestAsync(HttpMethod.Get, _onlineUrls.QuestionnaireAnswersURL, null, header, "application/json");
            if (status != HttpStatusCode.OK || string.IsNullOrEmpty(response))
            {
                return null;
            }

            // Non-empty 200 bodies are deserialized directly, so malformed JSON throws from
            // Newtonsoft rather than returning null.
            return JsonConvert.DeserializeObject<QuestionnaireAnswersResponse>(response);
        }

        private static string GetAuthHeaderValue(string userToken)
        {
            // For example, token "abc" gives "Bearer abc". A null token formats as an empty
            // string, giving "Bearer ".
            return string.Format(AuthHeaderValueFormat, userToken);
        }

        private async Task<string> GetLicenseRequestDataAsync(UserData userData)
        {
            // When the caller's data names a generator, the hardware id comes from that generator.
            // Otherwise the default user id is used.
            var generator = userData?.HardwareInfoGenerator;

            string hwId =  generator == null
                ? _hardwareHelper.GetUserHID()
                : _hardwareHelper.GetHID(generator);

            var dict = new Dictionary<string, string>
            {
                [HardwareUUIDParam] = hwId,
                [AppNameParam] = _applicationInfo.AppNameLicensing,
                [BundleId] = _applicationInfo.BundleIdStr,
                [AppVersionParam] = _applicationInfo.AppVersionFull
            };

            // The license field is set under the same condition that sends GetUserLicenseDataAsync
            // to UserInfo. The indexer assignment cannot clash with another key.
            if (userData.IsNewUserData() || string.IsNullOrEmpty(userData.ActivationCode))
                dict[LicenseParam] = userData.ActivationCode;

            // Only store builds are asked for a campaign id. An empty answer leaves the key out.
            if (_applicationInfo.IsWindowsStore)
            {
                var campaignId = await _msStoreHelper.GetCampaignIdAsync();
                if (!string.IsNullOrEmpty(campaignId))
                    dict.Add(CampaignIdParam, campaignId);
            }
            
            var data = _specialWebHelper.BuildRequestData(dict);
            
            return data;
        }

        

        private string GetGenRequestData(GenerativeRequestAnswerModel data)
        {
            // The literal-in-braces pieces just emit fixed text, and nothing is URL-encoded. For
            // example, JWT "j" and Id "42" give "authorization=j&topic=image/42".
            var content = $"{"authorization"}={data.JwtToken}&{"topic"}={"image/" + data.Id}";

            return content;
        }

        /// <summary>
        /// Get LogOut request message data
        /// </summary>
        /// <param name="userData"></param>
        /// <returns></returns>
        private string GetLogOutRequestData(UserData userData)
        {
            // Always uses the user's own generator, with no fallback to GetUserHID as in
            // GetLicenseRequestDataAsync.
            string hwId =_hardwareHelper.GetHID(userData.HardwareInfoGenerator);
            var dict = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {AppNameParam, _applicationInfo.AppNameLicensing},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr}
            };
            var data = _specialWebHelper.BuildRequestData(dict);

            return data;
        }

        /// <summary>
        /// Combining url and model params to single URL
        /// </summary>
        /// <param name="link">url</param>
        /// <param name="dictParams">program</param>
        /// <returns></returns>
        private static string GetUrlAndParamsLink(string link, Dictionary<string, string> dictParams)
        {
            // Only the values are URL-encoded; keys are used raw, which holds because every key is
            // a fixed constant or literal. Pairs appear in the dictionary's enumeration order.
            var variablesForUrl = dictParams.Select(x => x.Key +
                                                         "=" +
                                                         WebUtility.UrlEncode(x.Value));
            var params1 = string.Join("&", variablesForUrl);

            // For example, L with {lang: "en-US", appName: "My App"} gives
            // "L?lang=en-US&appName=My+App". An empty dictionary still yields "L?". The link is
            // expected to carry no query string of its own.
            return link + "?" + params1;
        }
        /// <summary>
        /// Get add-ons request message data
        /// </summary>
        /// <param name="userData"></param>
        /// <returns></returns>
        private string GetAddOnsRequestData(UserData userData)
        {
            // Builds the same four device and app fields as GetLogOutRequestData, with the
            // hardware id from the user's generator.
            string hwId =_hardwareHelper.GetHID(userData.HardwareInfoGenerator);
            var dict = new Dictionary<string, string>
            {
                {HardwareUUIDParam, hwId},
                {AppNameParam, _applicationInfo.AppNameLicensing},
                {AppVersionParam, _applicationInfo.AppVersionFull},
                {BundleId, _applicationInfo.BundleIdStr}
            };
            var data = _specialWebHelper.BuildRequestData(dict);

            return data;
        }

        #endregion
    }
}
