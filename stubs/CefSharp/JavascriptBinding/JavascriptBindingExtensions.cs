// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using System.Threading.Tasks;

namespace CefSharp.JavascriptBinding
{
    public static class JavascriptBindingExtensions
    {
        /// <summary>
        /// Binding happens inside a page's script context; with no page loaded there is nothing to
        /// bind, so the task completes at once.
        /// </summary>
        public static Task EnsureObjectBoundAsync(this IWebBrowser browser, params string[] names)
        {
            return Task.CompletedTask;
        }
    }
}
