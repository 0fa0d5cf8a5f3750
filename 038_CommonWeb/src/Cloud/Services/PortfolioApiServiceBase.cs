/*
 * Base for the portfolio services: adds SendAsync overloads that pass the PortfolioClientName
 * value from the URL settings as the first argument of the ApiServiceBase SendAsync methods.
 */
using Common.Infrastructure.Interfaces;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Web.Models;

namespace Common.Web.Cloud.Services;

public abstract class PortfolioApiServiceBase : ApiServiceBase
{
    /// <summary>
    /// Declared as IOnlineUrlsBase but filled from the IOnlineUrls constructor argument, which is
    /// assignable to it.
    /// </summary>
    private readonly IOnlineUrlsBase _urls;

    protected PortfolioApiServiceBase(IHttpClientFactory httpClientFactory, IOnlineUrls urls) : base(httpClientFactory)
    {
        _urls = urls;
    }

    protected Task<T?> SendAsync<T>(HttpRequestMessage request, CancellationToken cancellationToken) =>
        SendAsync<T>(_urls.PortfolioClientName, request, cancellationToken);

    protected Task SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
        SendAsync(_urls.PortfolioClientName, request, cancellationToken);
}
