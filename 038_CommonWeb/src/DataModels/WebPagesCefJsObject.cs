/*
 * Gives the general web pages only the base script calls, routed to an IWebPagesWebClient.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class WebPagesCefJsObject : BaseCefJsObject
{
    private readonly IWebPagesWebClient _cefJsObjectCallBack;

    public WebPagesCefJsObject(IWebPagesWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
    {
        _cefJsObjectCallBack = cefJsObjectCallBack;
    }
}
