/*
 * Shared callbacks that EvderiaBaseCefJsObject forwards its five page calls to.
 */
namespace Common.Login.Interfaces
{
	public interface IEvderiaWebClient
	{
		void ClosePopup(string param);
		void OpenWebview(string url);
		void GetWindowSize(string param);
		void OpenUrlInWebBrowser(string userData);
		void NavigateBack();
	}
}
