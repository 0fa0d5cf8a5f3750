/*
 * Fixed link table for the Aurora product behind IOnlineUrls. The update, buy, trial and purchase
 * links are virtual, so edition subclasses can swap them. The plugin, menu, help and preset links
 * are non-virtual, so every subclass gets these values. Most links share one redirect host and
 * differ by a short code, with c_url=N picking a variant of the same code.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// Implements IOnlineUrls itself, so AuroraExpressOnlineUrls and AuroraNorlaRioOnlineUrls get
    /// the interface through this class.
    /// </summary>
    public class AuroraOnlineUrls : OnlineUrlsBase, IOnlineUrls
    {
        public virtual string UpdateServer
        {
            get => "http://aurorahdr2019win.update.vendor.example";
        }
        public virtual string UpdateInstaller
        {
            get => "Aurora_Setup.exe";
        }
        public virtual string Buy
        {
            get => "http://fx.links.example/CM";
        }
        public virtual string OnFirstTrial
        {
            get => "http://fx.links.example/CM?c_url=1";
        }
        public virtual string OnActivated
        {
            get => "http://fx.links.example/CM?c_url=2";
        }
        public virtual string Purchase
        {
            // The string ends with an empty uid= parameter, and nothing in this class fills it in.
            get => "https://vendor.example/splash/buy/aurora-hdr-2019-windows-in-app-bundle?uid=";
        }
        public string BuyFromPlugin
        {
            get => "http://fx.links.example/Cf";
        }
        public string BuyAuroraFromPlugin
        {
            // Reads the virtual Buy, so it follows overrides: on AuroraNorlaRioOnlineUrls it
            // yields the CT link, and on AuroraExpressOnlineUrls the inherited CM link.
            get { return this.Buy; }
        }
        public string Upgrade
        {
            get => "https://aurorahdr.example/upgrade";
        }
        public string GetMorePresets
        {
            get => "http://fx.links.example/CK";
        }
        public string GetNewSkyImages
        {
            // Empty in this class. Of the classes here, only Sydalin4OnlineUrls supplies a sky
            // images link.
            get => string.Empty;
        }
        public string GetLutFiles
        {
            get => "http://fx.links.example/D7";
        }
        public string LoadImageTutorial
        {
            get => "http://fx.links.example/CH";
        }
        public string LoadImageUserGuide
        {
            get => "http://fx.links.example/CH?c_url=1";
        }
        public string LoadImageMorePresets
        {
            get => "http://fx.links.example/CH?c_url=2";
        }
        public string MenuAccountLogIn
        {
            get => "http://fx.links.example/BW";
        }
        public string MenuAccountQuickAccess
        {
            get => "http://fx.links.example/CQ?c_url=1";
        }
        public string MenuAccountMySoftware
        {
            get => "http://fx.links.example/CQ?c_url=2";
        }
        public string MenuAccountPhotoContests
        {
            get => "http://fx.links.example/CQ?c_url=3";
        }
        public string MenuAccountExclusiveVideos
        {
            get => "http://fx.links.example/CQ?c_url=4";
        }
        public string MenuAccountContactEvderia
        {
            get => "http://fx.links.example/CQ?c_url=5";
        }
        public string MenuHelpUserGuide
        {
            get => "http://fx.links.example/CN";
        }
        public string MenuHelpVideoTutorials
        {
            get => "http://fx.links.example/CN?c_url=1";
        }
        public string MenuHelpEvderiaBlog
        {
            get => "http://fx.links.example/CN?c_url=2";
        }
        /// <summary>
        /// Same Ec link that Sydalin3OnlineUrls uses for user devices.
        /// </summary>
        public string MenuAccountUserDevices
        {
            get => "http://fx.links.example/Ec";
        }
    }
}
