/*
 * Builds one ExtensionsShopCefJsObject around the given handler at construction and returns that
 * same instance on every GetCefJsObject call.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class ExtensionsShopCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly ExtensionsShopCefJsObject _cefJsObject;

    public ExtensionsShopCefJsObjectContainer(IExtensionsShowWebClient cefJsObjectCallBack) : base()
    {
        _cefJsObject = new ExtensionsShopCefJsObject(cefJsObjectCallBack);
    }

    public override object GetCefJsObject() => _cefJsObject;
}
