/*
 * Promo page settings: the constructor wraps the given IPromoWebClient in a
 * PromoCefJsObjectContainer stored as CefJsObjectContainer.
 */
using Common.Login.Interaction;
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.DataModels
{
	public class PromoWebSettings : WebBrowserSettingsBase
	{
		public PromoWebSettings(IPromoWebClient cefJsObjectCallBack)
		{
			CefJsObjectContainer = new PromoCefJsObjectContainer(cefJsObjectCallBack);
		}
	}
}
