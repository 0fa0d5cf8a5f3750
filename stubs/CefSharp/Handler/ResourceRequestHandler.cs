// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.

namespace CefSharp.Handler
{
    /// <summary>
    /// Base of the handlers that adjust a request before it is sent.
    /// </summary>
    public class ResourceRequestHandler
    {
        protected virtual CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            return CefReturnValue.Continue;
        }
    }
}
