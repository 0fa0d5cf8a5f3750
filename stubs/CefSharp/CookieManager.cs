// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CefSharp
{
    /// <summary>
    /// Holds the cookies set through it in memory, keyed by url and name.
    /// </summary>
    internal class CookieManager : ICookieManager
    {
        private readonly object _lock = new();
        private readonly List<(string Url, Cookie Cookie)> _cookies = new();

        public Task<List<Cookie>> VisitAllCookiesAsync()
        {
            lock (_lock)
            {
                return Task.FromResult(_cookies.Select(c => c.Cookie).ToList());
            }
        }

        public Task<int> DeleteCookiesAsync(string url, string name)
        {
            lock (_lock)
            {
                return Task.FromResult(_cookies.RemoveAll(c => Matches(c, url, name)));
            }
        }

        public bool DeleteCookies(string url, string name)
        {
            DeleteCookiesAsync(url, name);
            return true;
        }

        public Task<bool> SetCookieAsync(string url, Cookie cookie)
        {
            lock (_lock)
            {
                _cookies.RemoveAll(c => c.Url == url && c.Cookie.Name == cookie.Name);
                _cookies.Add((url, cookie));
                return Task.FromResult(true);
            }
        }

        private static bool Matches((string Url, Cookie Cookie) entry, string url, string name)
        {
            return (string.IsNullOrEmpty(url) || entry.Url == url) && (string.IsNullOrEmpty(name) || entry.Cookie.Name == name);
        }
    }
}
