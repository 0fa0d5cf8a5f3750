/*
 * Resource handler that turns every request it handles into a POST whose body is the string given
 * at construction, sent as JSON.
 */
using CefSharp;
using CefSharp.Handler;

namespace Common.WebBrowser.Helpers;

public class PostDataResourceRequestHandler : ResourceRequestHandler
{
    private readonly string _postData;
    
    public PostDataResourceRequestHandler(string postData)
    {
        _postData = postData;
    }
    
    protected override CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser,
        IFrame frame, IRequest request, IRequestCallback callback)
    {
        PostData postData = new();
        postData.AddData(_postData);
        request.Method = "POST";
        request.PostData = postData;
        // The final true overwrites any Content-Type header the request already carries.
        request.SetHeaderByName("Content-Type", "application/json", true);

        return CefReturnValue.Continue;
    }
}
