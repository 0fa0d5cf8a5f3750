/*
 * Chinese-market variant of the Sydalin3 link table. It points the update server and the
 * registration, check and trial endpoints at China hosts. It also moves the purchase, account,
 * help, preset and LUT links to separate link codes. Members not overridden here keep the Sydalin3
 * values, including the non-virtual plugin and upgrade links.
 */
namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// RegistrationURL, CheckURL and TrialURL are not declared in Sydalin3OnlineUrls, so these
    /// override OnlineUrlsBase members. UpdateInstaller and MenuAccountUserDevices stay as
    /// inherited.
    /// </summary>
    public class Sydalin3ChineseOnlineUrls : Sydalin3OnlineUrls
    {
        /// <summary>
        /// Update host for this variant; unlike the Sydalin3 value it has no trailing slash.
        /// </summary>
        public override string UpdateServer => "http://sydalin3cnwin.update.vendor.example";
        public override string RegistrationURL => "https://auth-cn.vendor.example/registration";
        public override string CheckURL => "https://auth-cn.vendor.example/check_mac_via_application";
        public override string TrialURL => "https://auth-cn.vendor.example/trial_mac";

        /// <summary>
        /// Only the tutorial moves to the DZ help links. LoadImageUserGuide and
        /// LoadImageMorePresets keep the Sydalin3 values.
        /// </summary>
        public override string LoadImageTutorial => "http://fx.links.example/DZ?c_url=3";
        public override string Buy => "http://fx.links.example/DX";
        public override string OnFirstTrial => "http://fx.links.example/DX?c_url=1";
        public override string OnActivated => "http://fx.links.example/DX?c_url=2";
        /// <summary>
        /// Unlike the Sydalin3 checkout link, this one carries no uid= parameter.
        /// </summary>
        public override string Purchase => "https://vendor.example/splash/buy/sydalin-3-china-in-app-mac";
        public override string GetMorePresets => "http://fx.links.example/DV";
        public override string GetLutFiles => "http://fx.links.example/E7";
        public override string MenuAccountLogIn => "http://fx.links.example/E1";
        public override string MenuAccountQuickAccess => "http://fx.links.example/E1?c_url=1";
        public override string MenuAccountMySoftware => "http://fx.links.example/E1?c_url=2";
        public override string MenuAccountPhotoContests => "http://fx.links.example/E1?c_url=3";
        public override string MenuAccountExclusiveVideos => "http://fx.links.example/E1?c_url=4";
        /// <summary>
        /// Joins the E1 account family as c_url=5, whereas Sydalin3 sends contact to the Cd code.
        /// </summary>
        public override string MenuAccountContactEvderia => "http://fx.links.example/E1?c_url=5";
        public override string MenuHelpUserGuide => "http://fx.links.example/DZ";
        public override string MenuHelpVideoTutorials => "http://fx.links.example/DZ?c_url=1";
        public override string MenuHelpEvderiaBlog => "http://fx.links.example/DZ?c_url=2";
    }
}
