// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.

namespace CefSharp
{
    public interface IContextMenuHandler
    {
    }
}
