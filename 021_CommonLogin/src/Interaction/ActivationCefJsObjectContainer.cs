/*
 * Builds one ActivationCefJsObject from the callback at construction and returns that same
 * instance from every GetCefJsObject call.
 */
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.Interaction
{
	internal class ActivationCefJsObjectContainer : BaseCefJsObjectContainer
	{
		private ActivationCefJsObject _cefJsObject;

		public ActivationCefJsObjectContainer(IActivationWebClient cefJsObjectCallBack)
		{
			_cefJsObject = new ActivationCefJsObject(cefJsObjectCallBack);
		}

		public override object GetCefJsObject()
		{
			return _cefJsObject;
		}
	}
}
