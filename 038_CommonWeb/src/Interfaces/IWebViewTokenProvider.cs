namespace Common.Web.Interfaces;

/// <summary>
/// Centralized source of the web view token.
/// </summary>
public interface IWebViewTokenProvider
{
    /// <summary>
    /// Returns the current web view token or null when there is none.
    /// </summary>
    Task<string?> GetTokenAsync();

    /// <summary>
    /// Refreshes and returns the web view token. Also returns null when there is no token.
    /// </summary>
    Task<string?> RefreshTokenAsync();

    /// <summary>
    /// Returns the given link personalized with the web view token.
    /// </summary>
    string GetPersonalizedUrl(string link, string webViewToken);
}
