namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// Used Urls
    /// </summary>
    public class Sydalin5OnlineUrls : OnlineUrlsBase,
                                           Interfaces.IOnlineUrls
    {
        /// <summary>
        /// Application update information
        /// </summary>
        public string UpdateServer => "http://updates.vendor.example";

        /// <summary>
        /// Application and news Info 
        /// </summary>
        public string ApplicationInfo => "http://links.vendor.example/EA";

        /// <summary>
        /// Purchase update link
        /// </summary>
        public string Purchase => "https://www.vendor.example/web-view/buy-sydalin-ai";

        /// <summary>
        /// First run application
        /// </summary>
        public string OnFirstTrial => "http://links.vendor.example/EV";

        /// <summary>
        /// After purchase of application
        /// </summary>
        public string OnActivated => "http://links.vendor.example/EV?c_url=1";

        /// <summary>
        /// Menu: Help -> User guide
        /// </summary>
        public string MenuHelpUserGuide => "http://links.vendor.example/EI";

        /// <summary>
        /// Menu: Help -> SydalinInsiders
        /// </summary>
        public string SydalinInsiders => "http://links.vendor.example/F4";

        /// <summary>
        /// Menu: Help -> Blog
        /// </summary>
        public string MenuHelpEvderiaBlog => "http://links.vendor.example/EI?c_url=3";

        /// <summary>
        /// The members marked override take their declaration from OnlineUrlsBase. The other
        /// members are new here and are reachable only through this class or IOnlineUrls. Several
        /// links share one path and differ only by the c_url query value, so changing a path moves
        /// every link that shares it. Each entry is a fixed literal, and there is no fallback if a
        /// link stops resolving.
        /// </summary>
        public override string MenuHelpReferEarn => "http://links.vendor.example/EI?c_url=4";

        /// <summary>
        /// This override replaces the base class value wherever the object is used as
        /// OnlineUrlsBase. Removing the override keyword would hide the base member instead, and
        /// callers through the base type would get the base value.
        /// </summary>
        public override string Marketplace => "http://links.vendor.example/EI?c_url=5";

        /// <summary>
        /// Menu: Help -> Terms of use
        /// </summary>
        public override string MenuHelpTermsOfUse => "http://links.vendor.example/EI?c_url=6";

        /// <summary>
        /// Menu: Help -> Account -> Log In
        /// </summary>
        public string MenuAccountLogIn => "http://links.vendor.example/EK";

        /// <summary>
        /// Menu: Help -> Account -> Quick Access
        /// </summary>
        public string MenuAccountQuickAccess => "http://links.vendor.example/EK?c_url=1";

        /// <summary>
        /// Menu: Help -> Account -> My Software
        /// </summary>
        public string MenuAccountMySoftware => "http://links.vendor.example/EK?c_url=2";

        /// <summary>
        /// Menu: Help -> Account -> My Settings
        /// </summary>
        public string MenuAccountMySettings => "http://links.vendor.example/EK?c_url=3";

        /// <summary>
        /// Menu: Help -> Account -> Contact support
        /// </summary>
        public string MenuAccountContactEvderia => "http://links.vendor.example/EK?c_url=4";

        /// <summary>
        /// Request for new sky images
        /// </summary>
        public string GetNewSkyImages => "http://links.vendor.example/EQ";

        /// <summary>
        /// Get marketplace on buy templates
        /// </summary>
        public string BuyTemplates => "http://links.vendor.example/EU";

        /// <summary>
        /// Request for new Augmented Sky images
        /// </summary>
        public override string GetNewAugmentedSkyObjects => "http://links.vendor.example/EQ?c_url=1";

        /// <summary>
        /// Get marketplace on buy LUT-Files
        /// </summary>
        public string GetLutFiles => "http://links.vendor.example/EQ?c_url=2";

        /// <summary>
        /// Request for new templates
        /// </summary>
        public string GetMorePresets => "http://links.vendor.example/Eg";

        /// <summary>
        /// Buy requests
        /// </summary>
        public string Buy => "http://links.vendor.example/Ei";

        /// <summary>
        /// Buy requests from plugin
        /// </summary>
        public string BuyFromPlugin => "http://links.vendor.example/CG";

        /// <summary>
        /// Buy requests from plugin
        /// </summary>
        public string BuyAuroraFromPlugin => "http://links.vendor.example/Eq";
        
        /// <summary>
        /// Menu: Help -> Account -> Photo contests
        /// </summary>
        public string MenuAccountPhotoContests => "http://links.vendor.example/Em?c_url=3";

        /// <summary>
        /// Menu: Help -> Account -> Exclusive videos
        /// </summary>
        public string MenuAccountExclusiveVideos => "http://links.vendor.example/Em?c_url=4";

        /// <summary>
        /// Menu: Help -> Account -> User devices
        /// </summary>
        public string MenuAccountUserDevices => "http://links.vendor.example/Eu";

        /// <summary>
        /// Menu: Help -> Contact support
        /// </summary>
        public override string MenuHelpContactEvderia => "http://links.vendor.example/Em?c_url=5";
    }
}
