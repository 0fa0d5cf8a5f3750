// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface ICookieManager
    {
        Task<List<Cookie>> VisitAllCookiesAsync();

        /// <summary>
        /// Empty url and name delete every cookie. Returns the number deleted.
        /// </summary>
        Task<int> DeleteCookiesAsync(string url, string name);

        bool DeleteCookies(string url, string name);

        Task<bool> SetCookieAsync(string url, Cookie cookie);
    }
}
