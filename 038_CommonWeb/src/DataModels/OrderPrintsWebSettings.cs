/*
 * Order-prints browser settings: the constructor wraps the client in an
 * OrderPrintsCefJsObjectContainer and also keeps it as CefJsObjectCallBack.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class OrderPrintsWebSettings : WebBrowserSettingsBase
{
    public IOrderPrintsWebClient CefJsObjectCallBack { get; }

    public OrderPrintsWebSettings(IOrderPrintsWebClient cefJsObjectCallBack)
    {
        CefJsObjectContainer = new OrderPrintsCefJsObjectContainer(cefJsObjectCallBack);
        CefJsObjectCallBack = cefJsObjectCallBack;
    }
}
