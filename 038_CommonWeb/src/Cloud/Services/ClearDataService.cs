/*
 * Sends a DELETE with no body to the cloud client's clear-user-data path. It only checks the
 * status and throws on a non-success reply.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Web.Cloud.Services;

public class ClearDataService : CloudApiServiceBase
{
    private const string ClearDataUrl = "api/user/clear-user-data";

    public ClearDataService(IHttpClientFactory httpClientFactory, IOnlineUrls onlineUrlsBase) : base(httpClientFactory, onlineUrlsBase)
    {
    }

    public async Task ClearUserDataAsync(CancellationToken cancellationToken)
    {
        var request = CreateRequest(HttpMethod.Delete, ClearDataUrl);

        await SendAsync(request, cancellationToken);
    }
}
