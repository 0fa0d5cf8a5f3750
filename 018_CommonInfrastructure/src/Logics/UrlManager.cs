/*
 * Returns the edition's web addresses and opens links through the shell. Each getter asks the
 * shared container for IOnlineUrls on every call and reads one address from it, so nothing is
 * cached here, and IOnlineUrls must be registered before any getter is used.
 */
using System.Diagnostics;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Unity;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Gives the edition's links from the registered IOnlineUrls and opens links in the default
    /// browser.
    /// </summary>
    public class UrlManager
    {
        private static UrlManager _instance;

        public static UrlManager Instance => _instance ??= new UrlManager();

        /// <summary>
        /// This is a property rather than a field, so every access asks the container again.
        /// </summary>
        private static IOnlineUrls OnlineUrls => IOContainer.Instance.Resolve<IOnlineUrls>();

        public string GetFileInstaller() => OnlineUrls.UpdateInstaller;

        public string GetUrlUpdateServer() => OnlineUrls.UpdateServer;

        public string GetUrlEvderiaCom() => OnlineUrls.EvderiaCom;

        public string GetUrlNews() => OnlineUrls.EvderiaNews;

        public string GetUrlGetMorePresets() => OnlineUrls.GetMorePresets;

        public string GetUrlStatisticEvents() => OnlineUrls.StatisticEvents;

        public string GetUrlStatisticOnActivation() => OnlineUrls.StatisticOnActivation;

        public string GetUrlStatisticOnFirstTrial() => OnlineUrls.StatisticOnFirstTrial;

        public string GetUrlStatisticOnHardware() => OnlineUrls.StatisticOnHardware;

        public void OpenUrl(string url)
        {
            // UseShellExecute lets the system open the address with its registered handler instead
            // of trying to start it as a program.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
