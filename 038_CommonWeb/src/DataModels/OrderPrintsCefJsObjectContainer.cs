/*
 * Builds one OrderPrintsCefJsObject from the web client at construction and hands back that same
 * instance on every GetCefJsObject call.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class OrderPrintsCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly OrderPrintsCefJsObject _cefJsObject;

    public OrderPrintsCefJsObjectContainer(IOrderPrintsWebClient cefJsObjectCallBack)
    {
        _cefJsObject = new OrderPrintsCefJsObject(cefJsObjectCallBack);
    }

    public override object GetCefJsObject()
    {
        return _cefJsObject;
    }
}
