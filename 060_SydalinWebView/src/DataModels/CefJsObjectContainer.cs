/*
 * Gives the browser the script-callable object and the name it is registered under. The container
 * builds one CefJsObject that forwards to the given callback, and returns that same instance on
 * every call.
 */
using Sydalin.WebView.Helpers;
using Sydalin.WebView.Interfaces;
using Common.Web.Interfaces;

namespace Sydalin.WebView.DataModels
{
    class CefJsObjectContainer : ICefJsObjectContainer
    {
        private CefJsObject _cefJsObject;

        public CefJsObjectContainer(ICefJsObjectCallBack cefJsObjectCallBack)
        {
            _cefJsObject = new CefJsObject(cefJsObjectCallBack);
        }

        public string JsClassName
        {
            // Fixed name, the same for every container instance.
            get { return "ObjCConnector"; }
        }


        public object GetCefJsObject()
        {
            return _cefJsObject;
        }
    }
}
