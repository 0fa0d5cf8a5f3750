/*
 * Forwards three news-screen script calls to an INewsScreenWebClient. It doesn't derive from
 * BaseCefJsObject, so only these calls exist, and a null handler makes each one do nothing.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class NewsScreenCefJsObject
{
    private readonly INewsScreenWebClient _cefJsObjectCallBack;

    public NewsScreenCefJsObject(INewsScreenWebClient cefJsObjectCallBack)
    {
        _cefJsObjectCallBack = cefJsObjectCallBack;
    }

    public void openUrl(string param)
    {
        _cefJsObjectCallBack?.OpenUrl(param);
    }

    public void close(string param)
    {
        _cefJsObjectCallBack?.HandleClose(param);
    }

    public void openWebview(string url)
    {
        _cefJsObjectCallBack?.HandleOpenWebview(url);
    }
}
