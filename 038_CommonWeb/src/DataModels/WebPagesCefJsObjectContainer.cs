/*
 * Builds one WebPagesCefJsObject at construction around the handler and returns that same instance
 * each time.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class WebPagesCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly WebPagesCefJsObject _cefJsObject;

    public WebPagesCefJsObjectContainer(IWebPagesWebClient cefJsObjectCallBack) : base()
    {
        _cefJsObject = new WebPagesCefJsObject(cefJsObjectCallBack);
    }

    public override object GetCefJsObject() => _cefJsObject;
}
