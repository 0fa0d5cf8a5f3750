/*
 * Login page settings: the constructor wraps the given ILoginWebClient in a
 * LoginCefJsObjectContainer stored as CefJsObjectContainer.
 */
using Common.Login.Interaction;
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.DataModels
{
	public class LoginWebSettings : WebBrowserSettingsBase
	{
		public LoginWebSettings(ILoginWebClient cefJsObjectCallBack)
		{
			CefJsObjectContainer = new LoginCefJsObjectContainer(cefJsObjectCallBack);
		}
	}
}
