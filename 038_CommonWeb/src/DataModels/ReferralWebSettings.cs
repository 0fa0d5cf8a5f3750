/*
 * Fills the inherited CefJsObjectContainer with a referral container built from the callback and
 * also exposes that same callback.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class ReferralWebSettings : WebBrowserSettingsBase
{
    public IReferralWebClient? CefJsObjectCallBack { get; }

    public ReferralWebSettings(IReferralWebClient cefJsObjectCallBack)
    {
        CefJsObjectContainer = new ReferralCefJsObjectContainer(cefJsObjectCallBack);
        CefJsObjectCallBack = cefJsObjectCallBack;
    }
}
