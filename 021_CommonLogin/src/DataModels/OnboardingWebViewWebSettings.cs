/*
 * Builds browser settings whose script-callable object container wraps the given onboarding
 * client, so page script can reach that client.
 */
using Common.Web.DataModels;
using Common.Login.Interfaces;
using Common.Login.Interaction;

namespace Common.Login.DataModels
{
	public class OnboardingWebViewWebSettings : WebBrowserSettingsBase
	{
		public OnboardingWebViewWebSettings(IOnboardingWebClient cefJsObjectCallBack) : base()
		{
			CefJsObjectContainer = new OnboardingCefJsObjectContainer(cefJsObjectCallBack);
		}		
	}
}
