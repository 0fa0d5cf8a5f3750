/*
 * Browser settings that wrap one extensions web client in an ExtensionsShopCefJsObjectContainer
 * and also expose that same client as CefJsObjectCallBack.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class CreativeLibraryWebSettings : WebBrowserSettingsBase
{
    public IExtensionsShowWebClient CefJsObjectCallBack { get; }

    public CreativeLibraryWebSettings(IExtensionsShowWebClient cefJsObjectCallBack)
    {
        CefJsObjectContainer = new ExtensionsShopCefJsObjectContainer(cefJsObjectCallBack);
        CefJsObjectCallBack = cefJsObjectCallBack;
    }
}
