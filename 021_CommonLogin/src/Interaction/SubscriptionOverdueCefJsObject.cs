using Common.Login.Interfaces;

namespace Common.Login.Interaction
{
	/// <summary>
	/// Overdue-subscription page actions; closePopup here hides the base version.
	/// </summary>
	internal class SubscriptionOverdueCefJsObject : EvderiaBaseCefJsObject
	{
		private readonly ISubscriptionOverdueWebClient _cefJsObjectCallBack;

		public SubscriptionOverdueCefJsObject(ISubscriptionOverdueWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
		{
			_cefJsObjectCallBack = cefJsObjectCallBack;
		}

		// ReSharper disable once InconsistentNaming
		public void openSubscriptionUrl(string param)
		{
			_cefJsObjectCallBack?.OpenUrlInWebBrowser(param);
		}
		/// <summary>
		/// With new, the base closePopup runs instead whenever this object is reached through a
		/// EvderiaBaseCefJsObject reference.
		/// </summary>
		public new void closePopup(string param)
		{
			// The page argument is dropped and the parameterless overload is called.
			_cefJsObjectCallBack?.ClosePopup();
		}
	}
}
