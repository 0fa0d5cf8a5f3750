/*
 * Object handed out by the education container; its refreshMedusaToken method forwards to
 * HandleRefreshMedusaToken on the web client and does nothing when that client is null.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class EducationCefJsObject : BaseCefJsObject
{
    private readonly IEducationWebClient _cefJsObjectCallBack;

    public EducationCefJsObject(IEducationWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
    {
        _cefJsObjectCallBack = cefJsObjectCallBack;
    }

    public void refreshMedusaToken()
    {
        _cefJsObjectCallBack?.HandleRefreshMedusaToken();
    }
}
