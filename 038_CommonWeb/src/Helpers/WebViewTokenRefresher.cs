/*
 * Connects one refresh-request client to a token provider. When the client raises
 * RefreshMedusaTokenRequested, a new token is fetched and passed to the applyToken callback; if
 * fetching throws or yields nothing, onRefreshFailed is called instead. Subscribe replaces any
 * earlier subscription, and Unsubscribe detaches the handler and clears both callbacks.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Interfaces;

namespace Common.Web.Helpers;

public class WebViewTokenRefresher : IWebViewTokenRefresher
{
    private readonly IWebViewTokenProvider _tokenProvider;
    private IMedusaTokenRefreshClient _client;
    private Action<string> _applyToken;
    private Action _onRefreshFailed;

    public WebViewTokenRefresher(IWebViewTokenProvider tokenProvider)
    {
        _tokenProvider = tokenProvider;
    }

    public void Subscribe(IMedusaTokenRefreshClient client, Action<string> applyToken, Action onRefreshFailed = null)
    {
        // Detaches any previous client first, so the handler is never attached twice or left on an
        // old client.
        Unsubscribe();

        _client = client;
        _applyToken = applyToken;
        _onRefreshFailed = onRefreshFailed;
        _client.RefreshMedusaTokenRequested += OnRefreshMedusaTokenRequested;
    }

    public void Unsubscribe()
    {
        if (_client is not null)
        {
            _client.RefreshMedusaTokenRequested -= OnRefreshMedusaTokenRequested;
        }

        _client = null;
        _applyToken = null;
        _onRefreshFailed = null;
    }

    private void OnRefreshMedusaTokenRequested()
    {
        RefreshMedusaTokenAsync().DontAwaitLogError();
    }

    private async Task RefreshMedusaTokenAsync()
    {
        // Callbacks are copied before awaiting, so the ones in place when the request arrived are
        // used even if Unsubscribe runs meanwhile.
        var applyToken = _applyToken;
        var onRefreshFailed = _onRefreshFailed;

        string token;
        try
        {
            token = await _tokenProvider.RefreshTokenAsync().ConfigureAwait(false);
        }
        catch (Exception exc)
        {
            Log.Error("[WebViewToken] Medusa token refresh failed", exc);
            onRefreshFailed?.Invoke();
            return;
        }

        if (string.IsNullOrEmpty(token))
        {
            Log.Warning("[WebViewToken] Medusa token refresh returned no token, page notified about failure");
            onRefreshFailed?.Invoke();
            return;
        }

        applyToken?.Invoke(token);
    }
}
