/*
 * Base link table for the Sydalin product behind IOnlineUrls. Nearly every link is virtual, so the
 * Sydalin4, Chinese and Express variants can replace it. BuyFromPlugin, BuyAuroraFromPlugin and
 * Upgrade are non-virtual and stay fixed for all of them. Links group by code, and each family
 * uses c_url=N to select a variant.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts
{
    public class Sydalin3OnlineUrls : OnlineUrlsBase, IOnlineUrls
    {
        /// <summary>
        /// Update host with a trailing slash; Sydalin4 keeps that form.
        /// </summary>
        public virtual string UpdateServer => "http://sydalin3win.vendor.example/";
        public virtual string UpdateInstaller => "Sydalin_Setup.exe";
        public virtual string LoadImageTutorial => "http://fx.links.example/Da";
        public virtual string LoadImageUserGuide => "http://fx.links.example/Da?c_url=1";
        /// <summary>
        /// Empty here. Sydalin4OnlineUrls overrides it with a real link.
        /// </summary>
        public virtual string GetNewSkyImages => string.Empty;
        public virtual string LoadImageMorePresets => "http://fx.links.example/Da?c_url=2";
        public virtual string Buy => "http://fx.links.example/De";
        public string BuyFromPlugin => "http://fx.links.example/CG";
        /// <summary>
        /// Unlike AuroraOnlineUrls, BuyAuroraFromPlugin here is its own link and is not read from
        /// Buy, so overriding Buy leaves it unchanged.
        /// </summary>
        public string BuyAuroraFromPlugin => "http://fx.links.example/Eq";
        public virtual string OnFirstTrial => "http://fx.links.example/De?c_url=1";
        public virtual string OnActivated => "http://fx.links.example/De?c_url=2";
        /// <summary>
        /// Ends with an empty uid= parameter that nothing here fills in.
        /// </summary>
        public virtual string Purchase => "https://vendor.example/l/sydalin-checkout-build?uid=";
        public string Upgrade => "https://vendor.example/sydalin-discount?product=sydalin_2018_main_win_imageedit_buy";
        public virtual string GetMorePresets => "http://fx.links.example/Dc";
        public virtual string GetLutFiles => "http://fx.links.example/Dq";
        public virtual string MenuAccountLogIn => "http://fx.links.example/Dk";
        public virtual string MenuAccountQuickAccess => "http://fx.links.example/Dk?c_url=1";
        public virtual string MenuAccountMySoftware => "http://fx.links.example/Dk?c_url=2";
        public virtual string MenuAccountPhotoContests => "http://fx.links.example/Dk?c_url=3";
        public virtual string MenuAccountExclusiveVideos => "http://fx.links.example/Dk?c_url=4";
        /// <summary>
        /// Uses code Cd, while the other account links use Dk.
        /// </summary>
        public virtual string MenuAccountContactEvderia => "http://fx.links.example/Cd?c_url=5";
        public virtual string MenuHelpUserGuide => "http://fx.links.example/Di";
        public virtual string MenuHelpVideoTutorials => "http://fx.links.example/Di?c_url=1";
        public virtual string MenuHelpEvderiaBlog => "http://fx.links.example/Di?c_url=2";
        /// <summary>
        /// Same Ec link as AuroraOnlineUrls; Sydalin4 replaces it.
        /// </summary>
        public virtual string MenuAccountUserDevices => "http://fx.links.example/Ec";
    }
}
