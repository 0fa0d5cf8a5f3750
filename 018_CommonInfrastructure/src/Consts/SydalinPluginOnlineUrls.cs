/*
 * Holds fixed web addresses for the plugin's purchase, help, account and update actions. Many
 * links combine a base address per area with a c_url query value that selects the target. For
 * example, MenuAccountQuickAccess is MenuAccountLogIn plus ?c_url=1, which GetParamsFromUrl would
 * read as c_url→1.
 */
namespace Common.Infrastructure.Consts
{
    public class SydalinPluginOnlineUrls : OnlineUrlsBase, Interfaces.IOnlineUrls, Interfaces.IOnlineUrlsMinimal, Interfaces.IOnlineUrlsBase
    {
        public string Buy => "http://fx.vendor.example/DF";
        public string GetLutFiles => "http://fx.vendor.example/DN";
        public string GetMorePresets => "http://fx.vendor.example/DC";
        public string GetNewSkyImages => string.Empty;
        /// <summary>
        /// The load-image links share the LoadImageTutorial base and differ only in their c_url
        /// value: 1 for the user guide and 2 for more presets.
        /// </summary>
        public string LoadImageMorePresets => $"{LoadImageTutorial}?c_url=2";
        public string LoadImageTutorial => "http://fx.vendor.example/DB";
        public string LoadImageUserGuide => $"{LoadImageTutorial}?c_url=1";
        public string MenuAccountContactEvderia => $"{MenuAccountLogIn}?c_url=5";
        public string MenuAccountExclusiveVideos => $"{MenuAccountLogIn}?c_url=4";
        public string MenuAccountLogIn => "http://fx.vendor.example/DJ";
        public string MenuAccountMySoftware => $"{MenuAccountLogIn}?c_url=2";
        public string MenuAccountPhotoContests => $"{MenuAccountLogIn}?c_url=3";
        public string MenuAccountQuickAccess => $"{MenuAccountLogIn}?c_url=1";
        public string MenuHelpEvderiaBlog => $"{MenuHelpUserGuide}?c_url=2";
        public string MenuHelpUserGuide => "http://fx.vendor.example/DH";
        public string MenuHelpVideoTutorials => $"{MenuHelpUserGuide}?c_url=1";
        /// <summary>
        /// The activation and first-trial links reuse Buy with c_url 2 and 1.
        /// </summary>
        public string OnActivated => $"{Buy}?c_url=2";
        public string OnFirstTrial => $"{Buy}?c_url=1";
        /// <summary>
        /// The address ends in "uid=" with no value.
        /// </summary>
        public string Purchase => $"https://store.example/splash/buy/sydalin-flex-in-app-win?uid=";
        /// <summary>
        /// This is a file name rather than an address.
        /// </summary>
        public string UpdateInstaller => $"SydalinFlex_Setup.exe";
        public string UpdateServer => $"http://sydalinflexwin.update.store.example";
        public string Upgrade =>
            $"https://vendor.example/sydalin-discount?product=sydalin_2018_main_win_imageedit_buy";
        /// <summary>
        /// These three are standalone addresses with no c_url value, unlike
        /// Seldaza3OnlineUrls.BuyFromPlugin, which adds c_url=1.
        /// </summary>
        public string BuyFromPlugin => $"http://fx.vendor.example/CG";
        public string BuyAuroraFromPlugin => $"http://fx.vendor.example/Eq";
        public string MenuAccountUserDevices => $"http://fx.vendor.example/Ec";
    }
}
