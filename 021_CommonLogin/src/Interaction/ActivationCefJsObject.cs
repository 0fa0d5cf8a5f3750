/*
 * Adds activation page calls on top of the shared base calls and forwards each to an
 * IActivationWebClient; a null callback makes every call a no-op.
 */
using Common.Login.Interfaces;

namespace Common.Login.Interaction
{
	internal class ActivationCefJsObject : EvderiaBaseCefJsObject
	{
		private readonly IActivationWebClient _cefJsObjectCallBack;

		public ActivationCefJsObject(IActivationWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
		{
			_cefJsObjectCallBack = cefJsObjectCallBack;
		}

		// ReSharper disable once InconsistentNaming
		public void continueTrial(string param)
		{
			_cefJsObjectCallBack?.ContinueTrial(param);
		}

		// ReSharper disable once InconsistentNaming
		public void signOut(string param)
		{
			// The param is dropped because SignOut takes no argument.
			_cefJsObjectCallBack?.SignOut();
		}
		// ReSharper disable once InconsistentNaming
		public void getUserData(string param)
		{
			// getUserData maps to UpdateLicense, not to a GetUserData call, and passes param
			// through unchanged.
			_cefJsObjectCallBack?.UpdateLicense(param);
		}
	}
}
