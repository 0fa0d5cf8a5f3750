using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Web.Cloud.DataModels;
using Common.Web.DataModels;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web.DataModels.PushNotifications;
using Common.Web.Models;

namespace Common.Web.Interfaces
{
    /// <summary>
    /// Signed form requests to the web services and the parsing of their answers. Each Get...Async
    /// returns null when the request fails or the answer cannot be read.
    /// </summary>
    public interface ISpecialWebHelper
    {
        /// <summary>
        /// Sent as the Session-Id header with every request of this run.
        /// </summary>
        string SessionToken { get; }

        /// <summary>
        /// URL-encoded form with an md5 signature of the values and the shared key.
        /// </summary>
        string BuildRequestData(Dictionary<string, string> data);

        bool IsNetworkAvailable();

        Task<bool> IsOnlineAsync(string url);

        Task<(string, HttpStatusCode)> SendRequestAsync(HttpMethod method, string url, string content, Dictionary<string, string> headers, string mediaType);

        Task<HttpResponseMessage> GetServerResponseAsync(string url, string requestData);

        Task<string> GetUserJsonAsync(string url, string requestData, Dictionary<string, string> headers);

        Task<ActivationChineseDataModel> GetChineseUserDataResponseAsync(string requestData);

        Task<FeedbackResponseDataModel> GetFeedbackResponseResultAsync(string url, string requestData, Dictionary<string, string> headers);

        Task<SurveyResponse> GetSurveyResponseResultAsync(string url, string requestData, Dictionary<string, string> headers);

        Task<UserResponseDataModel> GetUserResponseResultAsync(string url, string requestData, Dictionary<string, string> headers);

        Task<LogOutResponseDataModel> GetLogoutResponseResultAsync(string url, string requestData, Dictionary<string, string> headers);

        Task<WebApiResult<UserAuthDataModel>> GetUserAuthResultAsync(string url, string requestData, Dictionary<string, string> headers);

        Task<(GenerativeRequestAnswerModel, HttpStatusCode)> GetGenerativeRequestIdAsync(string url, string requestData, Dictionary<string, string> headers);

        Task<RestorationResponseDataModel> GetRestorationAsync(string url, string requestData, Dictionary<string, string> headers);

        Task<PushNotificationResponse> GetPushNotificationDataAsync(string url, string requestData);

        Task<DynamicBannerResponse> GetMarketingBannerDataAsync(string url, string requestData);
    }
}
