/*
 * Only passes the referral callback to the BaseCefJsObject constructor.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class ReferralCefJsObject : BaseCefJsObject
{
    public ReferralCefJsObject(IReferralWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
    {
    }
}
