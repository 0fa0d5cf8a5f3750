namespace Common.Web.Interfaces;

/// <summary>
/// Contract of the Medusa token refresh feature for embedded web views. A view raises
/// <see cref="RefreshMedusaTokenRequested"/> and handles the request via <see cref="HandleRefreshMedusaToken"/>.
/// </summary>
public interface IMedusaTokenRefreshClient
{
    /// <summary>
    /// Raised by the view when the page asks for a fresh token.
    /// </summary>
    event Action RefreshMedusaTokenRequested;

    void HandleRefreshMedusaToken();
}
