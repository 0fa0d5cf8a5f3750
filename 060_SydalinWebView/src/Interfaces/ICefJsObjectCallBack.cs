/*
 * Receives string notifications passed from the page's script object.
 */
namespace Sydalin.WebView.Interfaces
{
    public interface ICefJsObjectCallBack
    {
        void SkipPcView(string param);
        void SetActivationResult(string param);
        void ClosePopup(string param);
    }
}
