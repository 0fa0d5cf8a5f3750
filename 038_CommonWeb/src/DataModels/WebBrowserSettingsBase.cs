using System.Collections.Generic;
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

/// <summary>
/// A 1024x700 window with no page, no scripts and empty lists; each page's settings set their
/// JavaScript bridge.
/// </summary>
public abstract class WebBrowserSettingsBase : IWebBrowserSettings
{
    public int Width { get; set; }

    public int Height { get; set; }

    public string BrowserUri { get; set; }

    public List<string> JavaScriptList { get; set; }

    public ICefJsObjectContainer CefJsObjectContainer { get; set; }

    public List<string> HostsListToOpenInExternalBrowser { get; set; }

    public List<string> UriListToNotifyOnRequest { get; set; }

    protected WebBrowserSettingsBase()
    {
        Width = 1024;
        Height = 700;
        BrowserUri = string.Empty;
        JavaScriptList = new List<string>();
        HostsListToOpenInExternalBrowser = new List<string>();
        UriListToNotifyOnRequest = new List<string>();
    }
}
