using System.Collections.Generic;

namespace Common.Web.Interfaces
{
    /// <summary>
    /// What a browser window shows: its page, size, injected scripts, the JavaScript bridge and
    /// the links that leave for the system browser.
    /// </summary>
    public interface IWebBrowserSettings
    {
        int Width { get; set; }

        int Height { get; set; }

        string BrowserUri { get; set; }

        List<string> JavaScriptList { get; set; }

        ICefJsObjectContainer CefJsObjectContainer { get; set; }

        List<string> HostsListToOpenInExternalBrowser { get; set; }

        List<string> UriListToNotifyOnRequest { get; set; }
    }
}
