/*
 * Holds one onboarding script object, built from the client, and hands it out whenever the base
 * container asks for it.
 */
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.Interaction
{
    internal class OnboardingCefJsObjectContainer : BaseCefJsObjectContainer
    {
        private readonly OnboardingCefJsObject _cefJsObject;

        public OnboardingCefJsObjectContainer(IOnboardingWebClient cefJsObjectCallBack)
        {
            _cefJsObject = new OnboardingCefJsObject(cefJsObjectCallBack);
        }

        /// <summary>
        /// Returns the same instance on every call, because it is created once in the constructor
        /// and kept readonly.
        /// </summary>
        public override object GetCefJsObject()
        {
            return _cefJsObject;
        }
    }
}
