/*
 * Sends image-related requests to the AI assistant endpoint through the named AI assistant HTTP
 * client. Both methods add the hardware ID and bundle ID to the payload. They pass the app name,
 * OS, culture name, version and login mode through CreateRequest's header dictionary, and copy the
 * caller's image GUID onto the result. Failures inside the request become an error model instead
 * of an exception.
 */
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;

namespace Common.Web.Cloud.Services;

public class AiAssistantService : ApiServiceBase
{
	private readonly IOnlineUrls _urls;
	private readonly IHardwareHelper _hardwareHelper;
	private readonly IApplicationInfo _applicationInfo;

	public AiAssistantService(
		IHttpClientFactory httpClientFactory,
		IOnlineUrls urls,
		IHardwareHelper hardwareHelper,
		IApplicationInfo applicationInfo)
		: base(httpClientFactory)
	{
		_urls = urls;
		_hardwareHelper = hardwareHelper;
		_applicationInfo = applicationInfo;
	}

	/// <summary>
	/// Sends a feedback action for one image, with the image GUID in the body under photoUUID. The
	/// GUID is also copied onto the returned model, so callers can match replies even when the
	/// request fails.
	/// </summary>
	public async Task<AiAssistantResponseModel> GetFeedbackResponseAsync(string action, string imageGuid, CancellationToken cancellationToken)
	{
		try
		{
			string hardwareUUID = _hardwareHelper.GetUserHID();
			string languageRaw = Common.Localizer.Translator.Instance.GetCurrentCulture().Name;

			// Dictionary keys go out exactly as written, because the camel-case naming policy
			// covers property names, not dictionary keys.
			Dictionary<string, object> body = new Dictionary<string, object>
			{
				{ "action", action },
				{ PhotoUUID, imageGuid },
				{ HardwareUUIDParam, hardwareUUID },
				{ BundleId, _applicationInfo.BundleIdStr }
			};

			// CreateRequest adds these pairs as request headers, not as URL query parameters; the
			// culture name, e.g. en-US, is sent under lang.
			Dictionary<string, string> queryParams = new Dictionary<string, string>
			{
				{ AppNameParam, _applicationInfo.AppName },
				{ OSParam, SystemValue },
				{ LanguageParam, languageRaw },
				{ AppVersionParam, _applicationInfo.AppVersionFull },
				{ LoginParam, LoginValue }
			};

			HttpRequestMessage request = CreateRequest(HttpMethod.Post, _urls.AiAssistantApiUrl, body, queryParams);
			var response = await SendAsync<AiAssistantResponseModel>(
				_urls.AiAssistantClientName, request, cancellationToken);
			response.ImageGuid = imageGuid;
			return response;
		}
		catch (Exception ex)
		{
			// Any exception here is logged and turned into a failed model with IsError set,
			// including cancellation through the token, a non-success status or unreadable JSON.
			Common.Infrastructure.Logics.Loggers.Log.Error("AiAssistant Response Error: " + ex.Message);

			return new AiAssistantResponseModel
			{
				Success = false,
				IsError = true,
				ImageGuid = imageGuid,
			};
		}
	}

	public async Task<AiAssistantResponseModel> GetAiAssistantResponseAsync(
		AiAssistantRequestDataModel requestDataModel,
		CancellationToken cancellationToken)
	{
		// Read before the try so the catch block can still return the GUID; a null request model
		// throws here, outside the catch.
		string imageGuid = requestDataModel.ImageGuid;
		try
		{
			string hardwareUUID = _hardwareHelper.GetUserHID();
			string languageRaw = Common.Localizer.Translator.Instance.GetCurrentCulture().Name;

			// These assignments change the caller's own model object before it is serialized as
			// the body.
			requestDataModel.HardwareUUID = hardwareUUID;
			requestDataModel.BundleId = _applicationInfo.BundleIdStr;

			Dictionary<string, string> queryParams = new Dictionary<string, string>
			{
				{ AppNameParam, _applicationInfo.AppName },
				{ OSParam, SystemValue },
				{ LanguageParam, languageRaw },
				{ AppVersionParam, _applicationInfo.AppVersionFull },
				{ LoginParam, LoginValue }
			};

			HttpRequestMessage request = CreateRequest(HttpMethod.Post, _urls.AiAssistantApiUrl, requestDataModel, queryParams);
			AiAssistantResponseModel response = await SendAsync<AiAssistantResponseModel>(_urls.AiAssistantClientName, request, cancellationToken);
			response.ImageGuid = imageGuid;

			return response;
		}
		catch (Exception ex)
		{
			Common.Infrastructure.Logics.Loggers.Log.Error("AiAssistant Response Error: " + ex.Message);

			return new AiAssistantResponseModel
			{
				Success = false,
				IsError = true,
				ImageGuid = imageGuid,
			};
		}
	}
}
