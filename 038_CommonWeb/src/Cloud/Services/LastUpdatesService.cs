/*
 * Fetches the combined last-update data from "api/v1/last-updates" with one GET through
 * CloudApiServiceBase, returning null when SendAsync yields no response.
 */
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Web.Models;

namespace Common.Web.Cloud.Services;

public class LastUpdatesService : CloudApiServiceBase
{
    private const string LastUpdatesURL = "api/v1/last-updates";

    public LastUpdatesService(
        IHttpClientFactory httpClientFactory,
        IOnlineUrls onlineUrlsBase)
        : base(httpClientFactory, onlineUrlsBase)
    {
    }

    public async Task<LastUpdatesResponse?> GetAllLastUpdatesAsync(CancellationToken cancellationToken)
    {
        var httpRequest = CreateRequest(HttpMethod.Get, LastUpdatesURL);
        return await SendAsync<LastUpdatesResponse>(httpRequest, cancellationToken);
    }
}
