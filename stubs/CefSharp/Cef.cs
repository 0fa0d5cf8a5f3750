// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.

namespace CefSharp
{
    /// <summary>
    /// Global start and stop of the browser engine. No engine exists here; only the cookie store is kept.
    /// </summary>
    public static class Cef
    {
        private static readonly CookieManager GlobalCookieManager = new();

        public static void Initialize(CefSettings settings)
        {
        }

        public static void Shutdown()
        {
        }

        public static ICookieManager GetGlobalCookieManager() => GlobalCookieManager;
    }
}
