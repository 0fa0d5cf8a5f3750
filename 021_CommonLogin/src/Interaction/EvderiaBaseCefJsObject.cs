/*
 * Base for the page-specific objects: it keeps the callback as an IEvderiaWebClient and forwards
 * five shared calls to it, skipping each call when the callback is null.
 */
using Common.Login.Interfaces;

namespace Common.Login.Interaction
{
	internal class EvderiaBaseCefJsObject
	{
		/// <summary>
		/// Same instance that derived classes also keep under their narrower interface type.
		/// </summary>
		private readonly IEvderiaWebClient _cefJsObjectCallBack;

		public EvderiaBaseCefJsObject(IEvderiaWebClient cefJsObjectCallBack)
		{
			_cefJsObjectCallBack = cefJsObjectCallBack;
		}		

		public void openWebview(string url)
		{
			_cefJsObjectCallBack?.OpenWebview(url);
		}

		// ReSharper disable once InconsistentNaming
		public void getWindowSize(string param)
		{
			_cefJsObjectCallBack?.GetWindowSize(param);
		}

		public void closePopup(string param)
		{
			_cefJsObjectCallBack?.ClosePopup(param);
		}

		// ReSharper disable once InconsistentNaming
		public void openUrl(string param)
		{
			_cefJsObjectCallBack?.OpenUrlInWebBrowser(param);
		}

		public void navigateBack()
		{
			_cefJsObjectCallBack?.NavigateBack();
		}
	}
}
