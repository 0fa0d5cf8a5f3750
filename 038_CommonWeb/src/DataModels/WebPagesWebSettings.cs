/*
 * Configures the general web-pages browser with width 860, height 560 and its script container,
 * and keeps the IWebPagesWebClient handler.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class WebPagesWebSettings : WebBrowserSettingsBase
{
    public IWebPagesWebClient CefJsObjectCallBack { get; }

    public WebPagesWebSettings(IWebPagesWebClient cefJsObjectCallBack) : base()
    {
        CefJsObjectContainer = new WebPagesCefJsObjectContainer(cefJsObjectCallBack);
        CefJsObjectCallBack = cefJsObjectCallBack;
        Width = 860;
        Height = 560;
    }
}
