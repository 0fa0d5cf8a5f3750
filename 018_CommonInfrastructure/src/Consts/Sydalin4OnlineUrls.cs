/*
 * Sydalin4 link table built on Sydalin3. It changes the update server and moves the buy, trial,
 * purchase, account, help, preset, sky and LUT links to new codes such as Ei, Em and Ek. Of the
 * classes here, only this one gives a non-empty sky images link. The non-virtual plugin and
 * upgrade links stay those of Sydalin3.
 */
namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// UpdateInstaller and the LoadImage links come unchanged from Sydalin3OnlineUrls.
    /// </summary>
    public class Sydalin4OnlineUrls : Sydalin3OnlineUrls
    {
        public override string UpdateServer => "http://sydalin4win.vendor.example/";
        public override string GetMorePresets => "http://fx.links.example/Eg";
        public override string GetNewSkyImages => "http://fx.links.example/Ew";
        public override string Buy => "http://fx.links.example/Ei";
        public override string OnFirstTrial => "http://fx.links.example/Ei?c_url=1";
        public override string OnActivated => "http://fx.links.example/Ei?c_url=2";
        /// <summary>
        /// Keeps the same empty uid= ending as Sydalin3, but on a different checkout page.
        /// </summary>
        public override string Purchase => "https://vendor.example/l/sydalin-checkout-inapp?uid=";

        /// <summary>
        /// Help links move to code Ek, with c_url=1 and 2 picking videos and blog.
        /// </summary>
        public override string MenuHelpUserGuide => "http://fx.links.example/Ek";
        public override string MenuHelpVideoTutorials => "http://fx.links.example/Ek?c_url=1";
        public override string MenuHelpEvderiaBlog => "http://fx.links.example/Ek?c_url=2";

        /// <summary>
        /// Account links share code Em, with c_url=1 to 5 picking the entry. Contact leaves
        /// Sydalin3's Cd code and joins this family.
        /// </summary>
        public override string MenuAccountLogIn => "http://fx.links.example/Em";
        public override string MenuAccountQuickAccess => "http://fx.links.example/Em?c_url=1";
        public override string MenuAccountMySoftware => "http://fx.links.example/Em?c_url=2";
        public override string MenuAccountPhotoContests => "http://fx.links.example/Em?c_url=3";
        public override string MenuAccountExclusiveVideos => "http://fx.links.example/Em?c_url=4";
        public override string MenuAccountContactEvderia => "http://fx.links.example/Em?c_url=5";
        /// <summary>
        /// Moves user devices off the Ec link shared by Sydalin3 and Aurora.
        /// </summary>
        public override string MenuAccountUserDevices => "http://fx.links.example/Eu";
        public override string GetLutFiles => "http://fx.links.example/Es";

        /// <summary>
        /// Neither of these two is declared in Sydalin3OnlineUrls, so they override OnlineUrlsBase
        /// members. The other classes here keep the base values.
        /// </summary>
        public override string MenuHelpReferEarn => "http://fx.links.example/Ek?c_url=5";
        /// <summary>
        /// Same link as MenuAccountContactEvderia.
        /// </summary>
        public override string MenuHelpContactEvderia => "http://fx.links.example/Em?c_url=5";
    }
}
