/*
 * Fetches the download URL of one resource's original with a GET through the base class's
 * CreateRequest and SendAsync.
 */
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;

namespace Common.Web.Cloud.Services;

public class ResourceService : CloudApiServiceBase
{
	private const string ResourceURL = "api/v1/resource";

	public ResourceService(IHttpClientFactory httpClientFactory, IOnlineUrls onlineUrlsBase) : base(httpClientFactory, onlineUrlsBase)
	{
	}

	/// <summary>
	/// An empty string means no URL.
	/// </summary>
	public async Task<string> GetResourceUrlAsync(string resourceId, CancellationToken cancellationToken)
	{
		// Example: resourceId "abc" gives the path api/v1/resource/origin/abc.
		var request = CreateRequest(HttpMethod.Get, $"{ResourceURL}/origin/{resourceId}");

		var response = await SendAsync<CloudOriginImage>(request, cancellationToken);
		return response?.DownloadUrl ?? string.Empty;
	}
}
