namespace Common.Web.Interfaces;

/// <summary>
/// Contract of the Printing Lab (Order Prints) WebView: inherits the token refresh feature and
/// adds the close feature.
/// </summary>
public interface IOrderPrintsWebClient : IWebClient, IMedusaTokenRefreshClient
{
    /// <summary>
    /// Raised when the Printing Lab page asks to be closed.
    /// </summary>
    event Action ClosePrintingLabRequested;

    void HandleClosePrintingLab();
}
