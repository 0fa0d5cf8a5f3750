/*
 * Sets up the news-screen script container and keeps the handler; Width and Height aren't set
 * here, so they keep whatever WebBrowserSettingsBase gives them.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class NewsScreenWebSettings : WebBrowserSettingsBase
{
    public INewsScreenWebClient CefJsObjectCallBack { get; }

    public NewsScreenWebSettings(INewsScreenWebClient cefJsObjectCallBack) : base()
    {
        CefJsObjectContainer = new NewsScreenCefJsObjectContainer(cefJsObjectCallBack);
        CefJsObjectCallBack = cefJsObjectCallBack;
    }
}
