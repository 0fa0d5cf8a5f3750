/*
 * Activation page settings: the constructor wraps the given IActivationWebClient in an
 * ActivationCefJsObjectContainer and stores it as CefJsObjectContainer.
 */
using Common.Login.Interaction;
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.DataModels
{
	public class ActivationWebSettings : WebBrowserSettingsBase
	{
		public ActivationWebSettings(IActivationWebClient cefJsObjectCallBack)
		{
			CefJsObjectContainer = new ActivationCefJsObjectContainer(cefJsObjectCallBack);
		}
	}
}
