using System;
using System.Linq;
using System.Threading.Tasks;
using CefSharp;
using Common.Infrastructure.Interfaces;

namespace Common.WebBrowser.Helpers;

public interface ICefHelper
{
    Task DeleteAllExceptEvderiaCookiesAsync();

    void DeleteAllCookies();
}

public class CefHelper : ICefHelper
{
    public CefHelper(IOnlineUrls onlineUrls)
    {
        _onlineUrls = onlineUrls;
    }

    private readonly IOnlineUrls _onlineUrls;

    public async Task DeleteAllExceptEvderiaCookiesAsync()
    {
        var cookieManager = Cef.GetGlobalCookieManager();
        var cookies = await cookieManager.VisitAllCookiesAsync();
        // Only the first cookie whose name contains "evderia_ga" is kept. The match ignores case
        // using current-culture rules.
        var evderiaCookie = cookies.FirstOrDefault(cookie =>
            cookie.Name.Contains("evderia_ga", StringComparison.CurrentCultureIgnoreCase));

        // The cookie was copied above before the delete, so it can be written back afterwards.
        await cookieManager.DeleteCookiesAsync("", "");

        if (evderiaCookie != null)
        {
            // The kept cookie is written back against the EvderiaCom URL, whatever domain it came
            // from.
            await cookieManager.SetCookieAsync(_onlineUrls.EvderiaCom, evderiaCookie);
        }
    }

    public void DeleteAllCookies()
    {
        Cef.GetGlobalCookieManager().DeleteCookies("", "");
    }
}
