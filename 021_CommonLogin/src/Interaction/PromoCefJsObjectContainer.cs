/*
 * Creates one PromoCefJsObject from the callback at construction and returns that same instance on
 * every GetCefJsObject call.
 */
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.Interaction
{
	internal class PromoCefJsObjectContainer : BaseCefJsObjectContainer
	{
		private readonly PromoCefJsObject _cefJsObject;

		public PromoCefJsObjectContainer(IPromoWebClient cefJsObjectCallBack)
		{
			_cefJsObject = new PromoCefJsObject(cefJsObjectCallBack);
		}

		public override object GetCefJsObject()
		{
			return _cefJsObject;
		}
	}
}
