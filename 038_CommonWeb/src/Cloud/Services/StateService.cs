/*
 * A cloud API service that adds nothing to the base class beyond its constructor.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Web.Cloud.Services;

public class StateService : CloudApiServiceBase
{
	public StateService(IHttpClientFactory httpClientFactory, IOnlineUrls onlineUrlsBase) : base(httpClientFactory, onlineUrlsBase)
	{
	}
}
