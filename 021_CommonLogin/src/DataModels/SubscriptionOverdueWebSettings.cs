/*
 * Subscription-overdue page settings: the constructor wraps the given
 * ISubscriptionOverdueWebClient in a SubscriptionOverdueCefJsObjectContainer and stores it as
 * CefJsObjectContainer.
 */
using Common.Login.Interaction;
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.DataModels
{
	public class SubscriptionOverdueWebSettings : WebBrowserSettingsBase
	{
		public SubscriptionOverdueWebSettings(ISubscriptionOverdueWebClient cefJsObjectCallBack)
		{
			CefJsObjectContainer = new SubscriptionOverdueCefJsObjectContainer(cefJsObjectCallBack);
		}
	}
}
