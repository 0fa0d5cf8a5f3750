/*
 * Resource handler that sets a Cstoken header carrying the token given at construction on every
 * request it handles, replaces any existing value and lets the load continue.
 */
using CefSharp;
using CefSharp.Handler;

namespace Common.WebBrowser.Helpers;

public class TokenResourceRequestHandler : ResourceRequestHandler
{
    private readonly string _token;
    
    public TokenResourceRequestHandler(string token)
    {
        _token = token;
    }

    protected override CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser,
        IFrame frame, IRequest request, IRequestCallback callback)
    {
        request.SetHeaderByName("Cstoken", _token, true);

        return CefReturnValue.Continue;
    }
}
