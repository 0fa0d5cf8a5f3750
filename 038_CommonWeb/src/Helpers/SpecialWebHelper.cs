/*
 * Builds signed form-encoded POST bodies that identify the machine by hardware ID, sends them to a
 * licensing server, and turns the JSON replies into validation results. GetTrialRequestData and
 * GetLicenseRequestData pass their fields to BuildRequestData, which appends an md5 signature. The
 * caller then hands the body to one of the Get…ResultAsync methods. These go through
 * GetServerResponseDataAsync and GetHttpWebRequestAsync, and the reply text is parsed by
 * GetResponseResult or GetContentResponseResult. Every request carries the same Session-Id,
 * computed once per process into _sessionToken.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Constants;
using Common.Web.DataModels;
using Common.Web.Enums;
using Common.Web.Interfaces;
using Common.Web.Models.Abstract;
using Newtonsoft.Json;
using Unity;

namespace Common.Web.Helpers
{
	public partial class SpecialWebHelper : ISpecialWebHelper
	{
		/// <summary>
		/// The trial and license requests send the hardware key under two different field names,
		/// AddressTrial and AddresLicense.
		/// </summary>
		private const string AddressTrial = "address";
		private const string AddresLicense = "addres";
		private const string Email = "email";
		private const string Serial = "serial";
		private const string UserName = "userName";
		private const string AppName = "appName";
		private const string ServiceName = "serviceName";

		/// <summary>
		/// Resolves IHardwareHelper from the container on every access, because the Lazy is created
		/// and read at once.
		/// </summary>
		private static IHardwareHelper HardwareHelper =>
			new Lazy<IHardwareHelper>(Infrastructure.ApplicationEnvironment.IOContainer.Instance.Resolve<IHardwareHelper>()).Value;

		/// <summary>
		/// A static initializer, so it runs once, on first use of the class, and every request in
		/// the process shares this value.
		/// </summary>
		private static readonly string _sessionToken = GetSessionToken();

		/// <summary>
		/// For hardware ID "ABC" at Unix second 100, this returns the md5 of "ABC100".
		/// </summary>
		private static string GetSessionToken()
		{
			var hardwareId = HardwareHelper.GetUserHID();
			return CryptHelper.GetMd5Hash(
				string.Format("{0}{1}", hardwareId, DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
		}

		/// <summary>
		/// With no entries it returns an empty string and adds no md5 field. For {serial:"a b",
		/// appName:"X"} it hashes the values in enumeration order followed by MD5HashKey, and
		/// returns "serial=a+b&amp;appName=X&amp;md5=&lt;hash&gt;".
		/// </summary>
		public static string BuildRequestData(Dictionary<string, string> data)
		{
			var result = string.Empty;
			if (data.Count == 0)
			{
				return result;
			}

			var md5Content = new List<string>();
			var urlContent = new List<string>();
			foreach (var item in data)
			{
				// The hash is taken over the raw, unencoded values only, without keys, so the
				// receiver must rebuild it from the same values in the same order.
				md5Content.Add(item.Value);
				var value = WebUtility.UrlEncode(item.Value);
				urlContent.Add(item.Key + "=" + value);
			}

			md5Content.Add(SpecialConsts.MD5HashKey);
			var md5 = CryptHelper.GetMd5Hash(HardwareInfoGenerator.Aggregate(md5Content, ""));
			urlContent.Add("md5=" + md5);

			result = HardwareInfoGenerator.Aggregate(urlContent, "&");
			return result;
		}

		/// <summary>
		/// A ResultUndefined status from the transport means a reply was read and must be parsed.
		/// Any other status is a transport failure and is returned without parsing.
		/// </summary>
		public static async Task<ResponseData> GetServerResultAsync(string url, string requestData)
		{
			var serverResponse = await GetServerResponseDataAsync(url, requestData);
			if (serverResponse.Status == SerialValidationResultEnum.ResultUndefined)
			{
				var result = GetResponseResult(serverResponse.ResponseData);
				return result;
			}

			return new ResponseData(serverResponse.Status);
		}

		/// <summary>
		/// On a transport failure this returns an empty ContentResponseData, with no separate
		/// failure indication.
		/// </summary>
		public static async Task<ContentResponseData> GetServerContentResultAsync(
			string url, string requestData)
		{
			var serverResponse = await GetServerResponseDataAsync(url, requestData);
			var result = new ContentResponseData();
			if (serverResponse.Status == SerialValidationResultEnum.ResultUndefined)
			{
				result = GetContentResponseResult(serverResponse.ResponseData);
			}

			return result;
		}

		/// <summary>
		/// Days stay 0 unless a reply was read and parsed.
		/// </summary>
		public static async Task<(SerialValidationResultEnum result, int days)> GetTrialServerResultAsync(
			string url, string requestData)
		{
			var serverResponse = await GetServerResponseDataAsync(url, requestData);
			var result = (result: serverResponse.Status, days: 0);
			if (serverResponse.Status == SerialValidationResultEnum.ResultUndefined)
			{
				var response = GetResponseResult(serverResponse.ResponseData, true);
				result = (result: response.TrialResult, days: response.TrialDays);
			}

			return result;
		}

		/// <summary>
		/// Email, user name and service name are always sent as empty strings.
		/// </summary>
		public static string GetTrialRequestData(string appId, IHardwareIDGenerator generator)
		{
			var hardwareKey = HardwareHelper.GetHID(generator);
			var email = string.Empty;
			var userName = string.Empty;
			var serviceName = string.Empty;
			var requestData = BuildRequestData(new Dictionary<string, string>()
			{
				{ AddressTrial, hardwareKey },
				{ Email, email },
				{ UserName, userName },
				{ AppName, appId },
				{ ServiceName, serviceName }
			});
			return requestData;
		}

		public static string GetLicenseRequestData(UserData userData, string appId)
		{
			var hardwareKey = HardwareHelper.GetHID(userData.HardwareInfoGenerator);
			Dictionary<string, string> requestKeys;
			// When userData.IsValid() is false, the email and an empty user name are sent as well
			// as the serial. Otherwise only serial, hardware key and app name are sent.
			if (!userData.IsValid())
			{
				requestKeys = new Dictionary<string, string>()
				{
					{ Serial, userData.ActivationCode },
					{ UserName, string.Empty },
					{ Email, userData.Email },
					{ AddresLicense, hardwareKey },
					{ AppName, appId }
				};
			}
			else
			{
				requestKeys = new Dictionary<string, string>()
				{
					{ Serial, userData.ActivationCode },
					{ AddresLicense, hardwareKey },
					{ AppName, appId }
				};
			}

			var requestData = BuildRequestData(requestKeys);

			return requestData;
		}

		/// <summary>
		/// Returns false when no network interface is available, and also when the check request
		/// throws, after logging a warning. The check is a POST with an empty body.
		/// </summary>
		public static async Task<bool> IsOnlineAsync(string urlCheck)
		{
			if (!NetworkInterface.GetIsNetworkAvailable())
			{
				return false;
			}

			var isOnline = false;
			try
			{
				using (var response = await(await GetHttpWebRequestAsync(urlCheck, string.Empty))
					.GetResponseAsync() as HttpWebResponse)
				{
					isOnline = response?.StatusCode == HttpStatusCode.OK;
				}
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
			}

			return isOnline;
		}

		/// <summary>
		/// Only WebException and ProtocolViolationException map to ConnectionToServerFailed. Any
		/// other exception propagates to the caller. On success the status stays ResultUndefined,
		/// which callers read as "parse the body".
		/// </summary>
		private static async Task<(SerialValidationResultEnum Status, string ResponseData)> GetServerResponseDataAsync(
			string url,
			string requestData)
		{
			var status = SerialValidationResultEnum.ResultUndefined;
			var request = await GetHttpWebRequestAsync(url, requestData);
			var responseData = string.Empty;
			try
			{
				using (var response = await request.GetResponseAsync())
				{
					// A null response or stream leaves responseData empty, which the parsers treat
					// as an undefined result.
					var dataStream = response?.GetResponseStream();
					if (dataStream != null)
					{
						responseData = new StreamReader(dataStream).ReadToEnd();
					}
				}
			}
			catch (WebException)
			{
				status = SerialValidationResultEnum.ConnectionToServerFailed;
			}
			catch (ProtocolViolationException)
			{
				status = SerialValidationResultEnum.ConnectionToServerFailed;
			}

			return (status, responseData);
		}

		private static async Task<WebRequest> GetHttpWebRequestAsync(string url, string data)
		{
			// ContentLength must be the UTF-8 byte count, not the character count, or the body
			// length would not match what is written.
			var dataBytes = Encoding.UTF8.GetBytes(data);
			var request = WebRequest.CreateHttp(url);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			request.ContentLength = dataBytes.Length;
			request.Headers.Add("Session-Id", _sessionToken);

			try
			{
				using (var dataStream = await request.GetRequestStreamAsync())
				{
					dataStream.Write(dataBytes, 0, dataBytes.Length);
					dataStream.Close();
				}
			}
			catch (Exception)
			{
			}

			return request;
		}

		/// <summary>
		/// Expects {"status":"success","result":{"link","width","height"}}. A missing width or
		/// height becomes 0, and any parse error is logged and yields the default object.
		/// </summary>
		private static ContentResponseData GetContentResponseResult(string responseData)
		{
			var responseDataContent = new ContentResponseData();
			if (string.IsNullOrEmpty(responseData))
			{
				return responseDataContent;
			}

			try
			{
				dynamic dynamicJson = JsonConvert.DeserializeObject(responseData);
				if (dynamicJson["status"].ToString() == "success" && dynamicJson["result"] != null)
				{
					var content = dynamicJson["result"];
					responseDataContent.Link = (string)content["link"];
					responseDataContent.Width = Convert.ToInt32(content["width"] ?? 0);
					responseDataContent.Height = Convert.ToInt32(content["height"] ?? 0);
				}
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
			}

			return responseDataContent;
		}

		/// <summary>
		/// Empty text gives ResultUndefined, a status other than "success" gives
		/// ConnectionToDBFailed, and a null result gives ResultUndefined. Otherwise the integer
		/// result is cast to the enum.
		/// </summary>
		private static ResponseData GetResponseResult(
			string responseData, bool isTrialResponse = false)
		{
			var responseDataContent = new ResponseData();
			responseDataContent.TrialDays = 0;
			if (string.IsNullOrEmpty(responseData))
			{
				responseDataContent.Result = SerialValidationResultEnum.ResultUndefined;
				responseDataContent.TrialResult = SerialValidationResultEnum.ResultUndefined;
				return responseDataContent;
			}

			try
			{
				dynamic dynamicJson = JsonConvert.DeserializeObject(responseData);
				if (dynamicJson["status"].ToString() != "success")
				{
					responseDataContent.Result = SerialValidationResultEnum.ConnectionToDBFailed;
					responseDataContent.TrialResult = SerialValidationResultEnum.ConnectionToDBFailed;
					return responseDataContent;
				}

				if (dynamicJson["result"] == null)
				{
					responseDataContent.Result = SerialValidationResultEnum.ResultUndefined;
					responseDataContent.TrialResult = SerialValidationResultEnum.ResultUndefined;
					return responseDataContent;
				}

				var result = Convert.ToInt32(dynamicJson["result"]);
				responseDataContent.Result = (SerialValidationResultEnum)result;
				responseDataContent.TrialResult = (SerialValidationResultEnum)result;
				// The device counts are copied from message.left and message.max_count only for
				// MacAddressesLimitOverflowError.
				if (responseDataContent.Result == SerialValidationResultEnum.MacAddressesLimitOverflowError &&
					dynamicJson["message"] != null)
				{
					responseDataContent.DevicesLeft = dynamicJson["message"]["left"];
					responseDataContent.MaxDevicesCount = dynamicJson["message"]["max_count"];
				}

				// For trial replies the number is a day count. For example, result 14 gives
				// TrialResult SuccessfullyValidated and TrialDays 14, while Result keeps the cast
				// value 14.
				if (isTrialResponse)
				{
					responseDataContent.TrialResult = SerialValidationResultEnum.SuccessfullyValidated;
					responseDataContent.TrialDays = result;
				}
			}
			catch (Exception ex)
			{
				// Malformed JSON or a missing status field lands here and reports ResultUndefined
				// for both results.
				Log.Warning(ex);
				responseDataContent.Result = SerialValidationResultEnum.ResultUndefined;
				responseDataContent.TrialResult = SerialValidationResultEnum.ResultUndefined;
			}

			return responseDataContent;
		}
	}
}
