// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.

namespace CefSharp
{
    public interface IRequest
    {
        string Method { get; set; }

        PostData PostData { get; set; }

        void SetHeaderByName(string name, string value, bool overwrite);
    }
}
