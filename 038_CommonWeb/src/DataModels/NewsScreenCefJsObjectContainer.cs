/*
 * Creates a single NewsScreenCefJsObject around the handler when constructed and returns that same
 * instance on each GetCefJsObject call.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class NewsScreenCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly NewsScreenCefJsObject _cefJsObject;

    public NewsScreenCefJsObjectContainer(INewsScreenWebClient cefJsObjectCallBack) : base()
    {
        _cefJsObject = new NewsScreenCefJsObject(cefJsObjectCallBack);
    }

    public override object GetCefJsObject() => _cefJsObject;
}
