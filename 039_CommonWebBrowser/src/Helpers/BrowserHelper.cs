using CefSharp;

namespace Common.WebBrowser.Helpers;

public static class BrowserHelper
{
    /// <summary>
    /// The settings the browser is initialised with; every page request carries the user agent.
    /// </summary>
    public static CefSettings GetCefSettings(string userAgent)
    {
        return new CefSettings
        {
            UserAgent = userAgent
        };
    }
}
