// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using CefSharp.JavascriptBinding;

namespace CefSharp
{
    public interface IJavascriptObjectRepository
    {
        JavascriptBindingSettings Settings { get; }

        IJavascriptNameConverter NameConverter { get; set; }

        bool IsBound(string name);

        void Register(string name, object objectToBind);
    }
}
