/*
 * Holds the default settings for one in-app browser window: title, icon, start address, size and
 * several URL and script lists. The constructor fills every list with an empty instance rather
 * than null. It also builds the script object container from the given callback, so page calls
 * reach that callback.
 */
using System.Collections.Generic;
using Sydalin.WebView.Interfaces;
using Common.Web.Interfaces;
using Common.Web.DataModels;

namespace Sydalin.WebView.DataModels
{
    class WebBrowserSettings : IWebBrowserSettings
    {
        public string Title { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string IconFile { get; set; }
        public string BrowserUri { get; set; }
        public List<string> JavaScriptList { get; set; }
        public ICefJsObjectContainer CefJsObjectContainer { get; set; }
        public List<string> HostsListToOpenInExternalBrowser { get; set; }
        public List<string> UriListToNotifyOnRequest { get; set; }

        public WebBrowserSettings(string productName, ICefJsObjectCallBack cefJsObjectCallBack)
        {
            Title = productName;
            // WPF pack URI for an icon resource in another assembly.
            IconFile = "pack://application:,,,/Sydalin.Core;component/Resources/sydalin_icon.ico";
            // Empty until a caller assigns the address to open.
            BrowserUri = string.Empty;
            JavaScriptList = new List<string>();
            CefJsObjectContainer = new CefJsObjectContainer(cefJsObjectCallBack);
            HostsListToOpenInExternalBrowser = new List<string>();
            UriListToNotifyOnRequest = new List<string>();
            // Default size of 1024 by 700; callers may overwrite it before showing a window.
            Width = 1024;
            Height = 700;
        }
    }
}
