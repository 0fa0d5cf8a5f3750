/*
 * An HTTP pipeline handler that asks the shared TokenProvider for a token just before each send
 * and writes it into the Authorization header. On a 401 it forces a refresh, sets the new token on
 * the same request object and sends it again. The second answer is returned as is, even if it is
 * also 401.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Common.Web.Helpers;

namespace Common.Web.Cloud;

/// <summary>
/// Puts the cloud bearer token on each request; on 401 the token is refreshed and the request
/// sent once more.
/// </summary>
public class RefreshTokenHandler : DelegatingHandler
{
    private readonly TokenProvider _tokenProvider;

    public RefreshTokenHandler(TokenProvider tokenProvider)
    {
        _tokenProvider = tokenProvider;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        await SetTokenAsync(request);
        var response = await base.SendAsync(request, cancellationToken);
        if (response.StatusCode != HttpStatusCode.Unauthorized)
        {
            return response;
        }

        // The first response is disposed before the retry so its connection is released.
        response.Dispose();
        await _tokenProvider.ForceRefreshAsync();
        await SetTokenAsync(request);
        return await base.SendAsync(request, cancellationToken);
    }

    private async Task SetTokenAsync(HttpRequestMessage request)
    {
        var token = await _tokenProvider.GetTokenAsync();
        // A null or empty token sends the request with no Authorization header at all.
        request.Headers.Authorization = string.IsNullOrEmpty(token) ? null : new AuthenticationHeaderValue("Bearer", token);
    }
}
