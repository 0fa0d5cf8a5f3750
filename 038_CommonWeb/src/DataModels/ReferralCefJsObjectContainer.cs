/*
 * Wraps one ReferralCefJsObject, built once from the callback, and returns that same instance on
 * every GetCefJsObject call.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class ReferralCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly ReferralCefJsObject _cefJsObject;

    public ReferralCefJsObjectContainer(IReferralWebClient cefJsObjectCallBack)
    {
        _cefJsObject = new ReferralCefJsObject(cefJsObjectCallBack);
    }

    public override object GetCefJsObject() => _cefJsObject;
}
