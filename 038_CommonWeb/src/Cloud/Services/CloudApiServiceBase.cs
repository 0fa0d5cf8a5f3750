/*
 * Narrows ApiServiceBase to the cloud API. Its two SendAsync overloads drop the client-name
 * argument and always route through the cloud client name from the injected URL settings, so
 * derived services need only build requests.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Web.Cloud.Services;

public abstract class CloudApiServiceBase : ApiServiceBase
{
    private readonly IOnlineUrlsBase _urls;
	
    protected CloudApiServiceBase(IHttpClientFactory httpClientFactory, IOnlineUrls urls) : base(httpClientFactory)
    {
        _urls = urls;
    }

    protected Task<T> SendAsync<T>(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        return SendAsync<T>(_urls.CloudClientName, request, cancellationToken);
    }

    protected Task SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        return SendAsync(_urls.CloudClientName, request, cancellationToken);
    }
}
