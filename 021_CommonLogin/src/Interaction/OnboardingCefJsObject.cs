/*
 * Gives page script an object that turns a close request into a ClosePopup call on the onboarding
 * client.
 */
using Common.Login.Interfaces;

namespace Common.Login.Interaction
{
    internal class OnboardingCefJsObject : EvderiaBaseCefJsObject
    {
        private readonly IOnboardingWebClient _cefJsObjectCallBack;

        public OnboardingCefJsObject(IOnboardingWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
        {
            _cefJsObjectCallBack = cefJsObjectCallBack;
        }

        /// <summary>
        /// A null client turns this into a no-op through the null-conditional call.
        /// </summary>
        public void closePopup(string message)
        {
            _cefJsObjectCallBack?.ClosePopup();
        }
    }
}
