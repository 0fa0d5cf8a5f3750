/*
 * Creates a single LoginCefJsObject from the callback at construction and returns that same
 * instance on every GetCefJsObject call.
 */
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.Interaction
{
	internal class LoginCefJsObjectContainer : BaseCefJsObjectContainer
	{
		private readonly LoginCefJsObject _cefJsObject;

		public LoginCefJsObjectContainer(ILoginWebClient cefJsObjectCallBack)
		{
			_cefJsObject = new LoginCefJsObject(cefJsObjectCallBack);
		}

		public override object GetCefJsObject()
		{
			return _cefJsObject;
		}
	}
}
