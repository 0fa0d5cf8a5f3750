namespace Common.Web.Interfaces;

/// <summary>
/// Refresh pipeline of the web view token, kept separate from <see cref="IWebViewTokenProvider"/>.
/// </summary>
public interface IWebViewTokenRefresher
{
    /// <summary>
    /// Subscribes the client to token refreshes; <paramref name="applyToken"/> receives a fresh token and
    /// <paramref name="onRefreshFailed"/> is invoked when a refresh fails.
    /// </summary>
    void Subscribe(IMedusaTokenRefreshClient client, Action<string> applyToken, Action? onRefreshFailed = null);

    /// <summary>
    /// Takes no client, so it drops whichever subscription is current.
    /// </summary>
    void Unsubscribe();
}
