/*
 * Sends requests to the web services through one static HttpClient and adds the Session-Id header
 * plus any caller headers. Most typed calls go through PostAsync, which posts the body, reads the
 * answer as text and deserialises it only on 200 OK. A failed send, a non-OK status or unreadable
 * JSON all come back as null instead of an exception. The raw calls return the body together with
 * the status, and a send that threw is reported as 503 with a null body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Cloud.DataModels;
using Common.Web.DataModels;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web.DataModels.PushNotifications;
using Common.Web.Interfaces;
using Common.Web.Models;
using Newtonsoft.Json;

namespace Common.Web.Helpers
{
	/// <summary>
	/// The ISpecialWebHelper side of SpecialWebHelper: requests through one HttpClient, answers read
	/// as JSON.
	/// </summary>
	public partial class SpecialWebHelper
	{
		private const string FormMediaType = "application/x-www-form-urlencoded";
		private const string ContentTypeHeader = "Content-Type";

		/// <summary>
		/// This field is static, so one client and its connection pool serve every instance of the
		/// helper.
		/// </summary>
		private static readonly HttpClient _httpClient = new HttpClient();

		private readonly IOnlineUrls _onlineUrls;

		public SpecialWebHelper(IOnlineUrls onlineUrls)
		{
			_onlineUrls = onlineUrls;
		}

		public string SessionToken => _sessionToken;

		/// <summary>
		/// "{AppName}/{version} ({OS})", the product token without spaces.
		/// </summary>
		public static string CreateUserAgent(IApplicationInfo applicationInfo)
		{
			// Example: AppName "Photo App" with version 1.2 gives "PhotoApp/1.2 (OS string)"; a
			// null AppName leaves nothing before the slash.
			return $"{applicationInfo.AppName?.Replace(" ", string.Empty)}/{applicationInfo.AppVersionFull} ({Environment.OSVersion.VersionString})";
		}

		/// <summary>
		/// This explicit implementation forwards to the class's own BuildRequestData and is
		/// reachable only through the interface.
		/// </summary>
		string ISpecialWebHelper.BuildRequestData(Dictionary<string, string> data)
		{
			return BuildRequestData(data);
		}

		public bool IsNetworkAvailable()
		{
			return NetworkInterface.GetIsNetworkAvailable();
		}

		/// <summary>
		/// This explicit implementation forwards to the class's own IsOnlineAsync and is reachable
		/// only through the interface.
		/// </summary>
		Task<bool> ISpecialWebHelper.IsOnlineAsync(string url)
		{
			return IsOnlineAsync(url);
		}

		public async Task<(string, HttpStatusCode)> SendRequestAsync(HttpMethod method, string url, string content, Dictionary<string, string> headers, string mediaType)
		{
			try
			{
				// The response is disposed once the body is read, so only the string and the
				// status leave this method.
				using (var response = await SendAsync(method, url, content, headers, mediaType))
				{
					return (await response.Content.ReadAsStringAsync(), response.StatusCode);
				}
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
				// A thrown send or read becomes 503 with a null body, so callers see it as an
				// unavailable service.
				return (null, HttpStatusCode.ServiceUnavailable);
			}
		}

		public async Task<HttpResponseMessage> GetServerResponseAsync(string url, string requestData)
		{
			try
			{
				// This response is not disposed here; the caller owns it and must dispose it.
				return await SendAsync(HttpMethod.Post, url, requestData, null, FormMediaType);
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
				return null;
			}
		}

		public async Task<string> GetUserJsonAsync(string url, string requestData, Dictionary<string, string> headers)
		{
			var (content, status) = await SendRequestAsync(HttpMethod.Post, url, requestData, headers, FormMediaType);
			// Any non-OK status, including the 503 for a thrown send, gives null.
			return status == HttpStatusCode.OK ? content : null;
		}

		/// <summary>
		/// The activation lookup by serial and e-mail goes to the licence user-info address.
		/// </summary>
		public Task<ActivationChineseDataModel> GetChineseUserDataResponseAsync(string requestData)
		{
			return PostAsync<ActivationChineseDataModel>(_onlineUrls.UserInfoByLicense, requestData, null);
		}

		public Task<FeedbackResponseDataModel> GetFeedbackResponseResultAsync(string url, string requestData, Dictionary<string, string> headers)
		{
			return PostAsync<FeedbackResponseDataModel>(url, requestData, headers);
		}

		public Task<SurveyResponse> GetSurveyResponseResultAsync(string url, string requestData, Dictionary<string, string> headers)
		{
			return PostAsync<SurveyResponse>(url, requestData, headers);
		}

		public Task<UserResponseDataModel> GetUserResponseResultAsync(string url, string requestData, Dictionary<string, string> headers)
		{
			return PostAsync<UserResponseDataModel>(url, requestData, headers);
		}

		public Task<LogOutResponseDataModel> GetLogoutResponseResultAsync(string url, string requestData, Dictionary<string, string> headers)
		{
			return PostAsync<LogOutResponseDataModel>(url, requestData, headers);
		}

		/// <summary>
		/// Keeps the status and the Retry-After seconds with the answer; Data is null unless the
		/// server answered OK with readable JSON.
		/// </summary>
		public async Task<WebApiResult<UserAuthDataModel>> GetUserAuthResultAsync(string url, string requestData, Dictionary<string, string> headers)
		{
			try
			{
				using (var response = await SendAsync(HttpMethod.Post, url, requestData, headers, FormMediaType))
				{
					var content = await response.Content.ReadAsStringAsync();
					// Only a delta Retry-After is kept, and the int cast drops fractions;
					// "Retry-After: 30" gives 30. A date form leaves Delta null, so
					// RetryAfterSeconds is null.
					return new WebApiResult<UserAuthDataModel>
					{
						HttpStatusCode = response.StatusCode,
						RetryAfterSeconds = (int?)response.Headers.RetryAfter?.Delta?.TotalSeconds,
						Data = response.StatusCode == HttpStatusCode.OK ? Deserialize<UserAuthDataModel>(content) : null
					};
				}
			}
			catch (Exception ex)
			{
				// Unlike the tuple calls, a thrown send returns a null result here instead of a
				// status.
				Log.Warning(ex);
				return null;
			}
		}

		public async Task<(GenerativeRequestAnswerModel, HttpStatusCode)> GetGenerativeRequestIdAsync(string url, string requestData, Dictionary<string, string> headers)
		{
			var (content, status) = await SendRequestAsync(HttpMethod.Post, url, requestData, headers, "application/json");
			// The status comes back even when the body is null, so callers can tell a server
			// refusal from a failed send (503).
			return (status == HttpStatusCode.OK ? Deserialize<GenerativeRequestAnswerModel>(content) : null, status);
		}

		public Task<RestorationResponseDataModel> GetRestorationAsync(string url, string requestData, Dictionary<string, string> headers)
		{
			// This is the only PostAsync caller that sends JSON instead of a form body.
			return PostAsync<RestorationResponseDataModel>(url, requestData, headers, "application/json");
		}

		public Task<PushNotificationResponse> GetPushNotificationDataAsync(string url, string requestData)
		{
			return PostAsync<PushNotificationResponse>(url, requestData, null);
		}

		public Task<DynamicBannerResponse> GetMarketingBannerDataAsync(string url, string requestData)
		{
			return PostAsync<DynamicBannerResponse>(url, requestData, null);
		}

		private async Task<T> PostAsync<T>(string url, string requestData, Dictionary<string, string> headers, string mediaType = FormMediaType)
			where T : class
		{
			var (content, status) = await SendRequestAsync(HttpMethod.Post, url, requestData, headers, mediaType);
			// Gives null on any non-OK status, an empty body or JSON that fails to parse.
			return status == HttpStatusCode.OK ? Deserialize<T>(content) : null;
		}

		/// <summary>
		/// A Content-Type given in the headers replaces the media type.
		/// </summary>
		private Task<HttpResponseMessage> SendAsync(HttpMethod method, string url, string content, Dictionary<string, string> headers, string mediaType)
		{
			var request = new HttpRequestMessage(method, url);
			// Example: headers holding "Content-Type" = "application/json" override the form media
			// type. With a case-sensitive dictionary, "content-type" would not match and would not
			// be used as the media type.
			var contentType = headers != null && headers.TryGetValue(ContentTypeHeader, out var type) ? type : mediaType;
			// A GET never carries a body, and a null content sends none for other methods, so the
			// content type then goes unused.
			if (content != null && method != HttpMethod.Get)
			{
				request.Content = new StringContent(content, Encoding.UTF8, contentType);
			}

			// Set before the caller's headers, so a caller header of the same name adds a second
			// value instead of replacing this one.
			request.Headers.TryAddWithoutValidation("Session-Id", _sessionToken);
			// Content-Type is skipped here because it was already used above for the body.
			foreach (var header in headers?.Where(h => h.Key != ContentTypeHeader) ?? Enumerable.Empty<KeyValuePair<string, string>>())
			{
				request.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}

			return _httpClient.SendAsync(request);
		}

		private static T Deserialize<T>(string content)
			where T : class
		{
			// A null or empty body gives null without calling the JSON parser.
			if (string.IsNullOrEmpty(content))
			{
				return null;
			}

			try
			{
				return JsonConvert.DeserializeObject<T>(content);
			}
			catch (Exception ex)
			{
				// Parse errors are logged and become null, so callers treat bad JSON like a failed
				// request.
				Log.Warning(ex);
				return null;
			}
		}
	}
}
