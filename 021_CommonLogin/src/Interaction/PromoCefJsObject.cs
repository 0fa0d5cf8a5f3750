/*
 * Promo page object with no calls of its own, so only the base class's shared calls reach the
 * IPromoWebClient.
 */
using Common.Login.Interfaces;

namespace Common.Login.Interaction
{
	internal class PromoCefJsObject : EvderiaBaseCefJsObject
	{
		private readonly IPromoWebClient _cefJsObjectCallBack;

		public PromoCefJsObject(IPromoWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
		{
			_cefJsObjectCallBack = cefJsObjectCallBack;
		}
	}
}
