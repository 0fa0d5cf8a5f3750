/*
 * Configures the extensions-shop browser with width 914, height 750 and its script container, and
 * keeps the handler so callers can reach it by its shop type.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class ExtensionsShopWebSettings : WebBrowserSettingsBase
{
    public IExtensionsShowWebClient CefJsObjectCallBack { get; }

    public ExtensionsShopWebSettings(IExtensionsShowWebClient cefJsObjectCallBack) : base()
    {
        CefJsObjectContainer = new ExtensionsShopCefJsObjectContainer(cefJsObjectCallBack);
        Width = 914;
        Height = 750;
        CefJsObjectCallBack = cefJsObjectCallBack;
    }
}
