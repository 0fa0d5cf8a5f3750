/*
 * Object handed out by the order-prints container; refreshMedusaToken and closePrintingLab forward
 * to the matching Handle methods on the web client and do nothing if that client is null.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class OrderPrintsCefJsObject : BaseCefJsObject
{
    private readonly IOrderPrintsWebClient _cefJsObjectCallBack;

    public OrderPrintsCefJsObject(IOrderPrintsWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
    {
        _cefJsObjectCallBack = cefJsObjectCallBack;
    }

    public void refreshMedusaToken()
    {
        _cefJsObjectCallBack?.HandleRefreshMedusaToken();
    }

    public void closePrintingLab()
    {
        _cefJsObjectCallBack?.HandleClosePrintingLab();
    }
}
