/*
 * Adds login page calls on top of the shared base calls and forwards each one to an
 * ILoginWebClient with its param unchanged; nothing happens when the callback is null.
 */
using Common.Login.Interfaces;

namespace Common.Login.Interaction
{
	internal class LoginCefJsObject : EvderiaBaseCefJsObject
	{
		/// <summary>
		/// Typed copy of the callback that is also passed to the base, kept so the login-only
		/// methods can reach ILoginWebClient members.
		/// </summary>
		private readonly ILoginWebClient _cefJsObjectCallBack;

		public LoginCefJsObject(ILoginWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
		{
			_cefJsObjectCallBack = cefJsObjectCallBack;
		}

		// ReSharper disable once InconsistentNaming
		public void getUserData(string param)
		{
			_cefJsObjectCallBack?.GetUserData(param);
		}

		// ReSharper disable once InconsistentNaming
		public void initUserData(string param)
		{
			_cefJsObjectCallBack?.InitUserData(param);
		}

		// ReSharper disable once InconsistentNaming
		public void okCheckEmail(string param)
		{
			// okCheckEmail maps to CheckEmail.
			_cefJsObjectCallBack?.CheckEmail(param);
		}

		// ReSharper disable once InconsistentNaming
		public void continueTrial(string param)
		{
			_cefJsObjectCallBack?.ContinueTrial(param);
		}

	}
}
