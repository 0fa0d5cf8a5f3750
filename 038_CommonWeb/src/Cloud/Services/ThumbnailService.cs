/*
 * A cloud API service whose only member passes its dependencies to the base class.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Web.Cloud.Services;

public class ThumbnailService : CloudApiServiceBase
{
	public ThumbnailService(IHttpClientFactory httpClientFactory, IOnlineUrls onlineUrlsBase) : base(httpClientFactory, onlineUrlsBase)
	{
	}
}
