/*
 * Exposes three lowercase methods that pass a string from the page to an ICefJsObjectCallBack.
 * Each uses a null-conditional call, so a null callback makes them do nothing. Only the activation
 * result is also logged.
 */
using Common.Infrastructure.Logics.Loggers;
using Sydalin.WebView.Interfaces;

namespace Sydalin.WebView.Helpers
{
    class CefJsObject
    {
        private readonly ICefJsObjectCallBack _cefJsObjectCallBack;

        public CefJsObject(ICefJsObjectCallBack cefJsObjectCallBack)
        {
            _cefJsObjectCallBack = cefJsObjectCallBack;
        }

        public void skipPcView(string param)
        {
            _cefJsObjectCallBack?.SkipPcView(param);
        }

        public void activationResult(string param)
        {
            _cefJsObjectCallBack?.SetActivationResult(param);
            // Logged even when the callback is null.
            Log.Info("ActivationResult: " + param);
        }

        public void closePopup(string param)
        {
            _cefJsObjectCallBack?.ClosePopup(param);
        }
    }
}
