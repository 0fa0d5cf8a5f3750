/*
 * Creates one SubscriptionOverdueCefJsObject from the callback at construction and returns that
 * instance on each GetCefJsObject call, typed only as object to callers.
 */
using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.Interaction
{
	internal class SubscriptionOverdueCefJsObjectContainer : BaseCefJsObjectContainer
	{
		private SubscriptionOverdueCefJsObject _cefJsObject;

		public SubscriptionOverdueCefJsObjectContainer(ISubscriptionOverdueWebClient cefJsObjectCallBack)
		{
			_cefJsObject = new SubscriptionOverdueCefJsObject(cefJsObjectCallBack);
		}

		public override object GetCefJsObject()
		{
			return _cefJsObject;
		}
	}
}
