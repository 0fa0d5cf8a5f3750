/*
 * Reads the portfolio user's info with one GET to "portfolio/v1/user/info", returning null when
 * SendAsync yields no response.
 */
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Web.Models;

namespace Common.Web.Cloud.Services;

public class PortfolioUserService : PortfolioApiServiceBase
{
    private const string AlbumURL = "portfolio/v1/user";

    public PortfolioUserService(IHttpClientFactory httpClientFactory, IOnlineUrls urls)
        : base(httpClientFactory, urls)
    {
    }
    
    public async Task<PortfolioUser?> GetUserInfoAsync(CancellationToken cancellationToken)
    {
        var httpRequest = CreateRequest(HttpMethod.Get, $"{AlbumURL}/info");
        return await SendAsync<PortfolioUser>(httpRequest, cancellationToken);
    }
}
