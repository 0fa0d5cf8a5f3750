/*
 * Fixed web addresses and file names kept as string constants: short links for purchase, trial,
 * activation, presets, tutorials, image loading and menus, plus statistics endpoints, purchase
 * pages, update servers and installer names. Constants come in per-product pairs or triples told
 * apart by a name suffix. Many of the short links are one base path with a c_url query value from
 * 1 to 5 picking a variant.
 */
namespace Common.Infrastructure.Consts
{
	/// <summary>
	/// With no access modifier, the class is internal to its assembly. Const values are copied into
	/// the calling code at compile time, so a changed value reaches a caller only after that caller
	/// is rebuilt.
	/// </summary>
	static class OnlineUrl
	{
		/// <summary>
		/// Plain purchase links. The OnFirstTrial and OnActivated constants below reuse each of the
		/// three non-plugin bases, adding c_url=1 and c_url=2.
		/// </summary>
		public const string BuyAurora                       = "http://fx.telmenia.com/CM";
		public const string BuySydalin                      = "http://fx.telmenia.com/De";
		public const string NorlaRioBuyAurora           = "http://fx.telmenia.com/CT";
		public const string BuyAuroraFromPlugin             = "http://fx.telmenia.com/Cf";
		public const string BuySydalinFromPlugin            = "http://fx.telmenia.com/CG";
		/// <summary>
		/// This constant has the same value as OnFirstTrialSydalin's base link (CG), with c_url=1
		/// added.
		/// </summary>
		public const string BuySeldaza3FromPlugin        = "http://fx.telmenia.com/CG?c_url=1";

		public const string OnFirstTrialAurora              = "http://fx.telmenia.com/CM?c_url=1";
		public const string OnFirstTrialSydalin             = "http://fx.telmenia.com/De?c_url=1";
		public const string NorlaRioOnFirstTrialAurora  = "http://fx.telmenia.com/CT?c_url=1";

		public const string OnActivatedAurora               = "http://fx.telmenia.com/CM?c_url=2";
		public const string OnActivatedSydalin              = "http://fx.telmenia.com/De?c_url=2";
		public const string NorlaRioOnActivatedAurora   = "http://fx.telmenia.com/CT?c_url=2";

		/// <summary>
		/// Absolute https endpoints on one host that differ only in their path. Unlike the short
		/// links, they take no c_url variant.
		/// </summary>
		public const string StatisticEvents                 = "https://stats-api.evderia.com/app/events";
		public const string StatisticOnHardware             = "https://stats-api.evderia.com/app/hardware";
		public const string StatisticOnFirstTrial           = "https://stats-api.evderia.com/app/trial/start";
		public const string StatisticOnActivation           = "https://stats-api.evderia.com/app/trial/activate";

		/// <summary>
		/// These end in an empty uid query parameter, so a value concatenated onto the string
		/// becomes that parameter.
		/// </summary>
		public const string PurchaseAurora                  = "https://evderia.com/splash/buy/aurora-hdr-2019-windows-in-app-bundle?uid=";
		public const string PurchaseSydalin                 = "https://evderia.com/splash/buy/sydalin-3-in-app-win?uid=";
		/// <summary>
		/// This constant has the same value as NorlaRioBuyAurora, so changing one leaves the
		/// other as it was.
		/// </summary>
		public const string NorlaRioPurchaseAurora      = "http://fx.telmenia.com/CT";

		public const string UpgradeAurora                   = "https://upgrade-portal.example/upgrade";
		public const string UpgradeSydalin                  = "https://telmenia.com/sydalin-discount?product=sydalin_2018_main_win_imageedit_buy";

		/// <summary>
		/// Server bases with no trailing slash. Each one pairs by name suffix with an
		/// UpdateInstaller file name below.
		/// </summary>
		public const string UpdateServerAurora              = "http://aurorahdr2019win.update.evderia.com";
		public const string UpdateServerAuroraExpress       = "https://express-updates-one.example";
		public const string UpdateServerSydalin             = "http://sydalin3win.update.evderia.com";
		public const string UpdateServerSydalinExpress      = "https://express-updates-two.example";

		/// <summary>
		/// Bare installer file names rather than addresses, so any download path has to be built
		/// around them.
		/// </summary>
		public const string UpdateInstallerAurora           = "Aurora_Setup.exe";
		public const string UpdateInstallerAuroraExpress    = "Aurora_Express_Setup.exe";
		public const string UpdateInstallerSydalin          = "Sydalin_Setup.exe";
		public const string UpdateInstallerSydalinExpress   = "Sydalin_Express_Setup.exe";

		public const string GetMorePresetsAurora            = "http://fx.telmenia.com/CK";
		public const string GetMorePresetsSydalin           = "http://fx.telmenia.com/Dc";
		public const string GetLutFilesAurora               = "http://fx.telmenia.com/D7";
		public const string GetLutFilesSydalin              = "http://fx.telmenia.com/Dq";

		/// <summary>
		/// Ends with a slash, unlike the update server bases, so a relative path can be appended
		/// directly.
		/// </summary>
		public const string EvderiaCom                       = "https://evderia.com/";

		public const string UpgradeAuroraFromExpress        = "http://fx.telmenia.com/CV";
		
		/// <summary>
		/// Tutorial bases for three variants. LoadImageUserGuide and LoadImageMorePresets reuse
		/// each base with c_url=1 and c_url=2.
		/// </summary>
		public const string LoadImageTutorialAurora         = "http://fx.telmenia.com/CH";
		public const string LoadImageTutorialSydalin        = "http://fx.telmenia.com/Da";
		public const string LoadImageTutorialSydalinExpress = "http://fx.telmenia.com/Cr";

		public const string LoadImageUserGuideAurora        = "http://fx.telmenia.com/CH?c_url=1";
		public const string LoadImageUserGuideSydalin       = "http://fx.telmenia.com/Da?c_url=1";
		public const string LoadImageUserGuideSydalinExpress= "http://fx.telmenia.com/Cr?c_url=1";

		public const string LoadImageMorePresetsAurora      = "http://fx.telmenia.com/CH?c_url=2";
		public const string LoadImageMorePresetsSydalin     = "http://fx.telmenia.com/Da?c_url=2";
		public const string LoadImageMorePresetsSydalinExpress= "http://fx.telmenia.com/Cr?c_url=2";

		/// <summary>
		/// The c_url=3 variants. The two InSydalin links reuse the bases of
		/// LoadImageTutorialSydalin and LoadImageTutorialSydalinExpress, while
		/// LoadImageSydalinInAurora uses a base that no other constant shares.
		/// </summary>
		public const string LoadImageSydalinInAurora        = "http://fx.telmenia.com/BJ?c_url=3";
		public const string LoadImageAuroraInSydalin        = "http://fx.telmenia.com/Da?c_url=3";
		public const string LoadImageSeldazaInSydalin    = "http://fx.telmenia.com/Cr?c_url=3";

		/// <summary>
		/// Log-in links without a query. The Sydalin account items reuse the base of
		/// MenuAccountLogInSydalin with c_url 1 to 5, while the Aurora items share a different base
		/// among themselves.
		/// </summary>
		public const string MenuAccountLogInAurora          = "http://fx.telmenia.com/BW";
		public const string MenuAccountLogInSydalin         = "http://fx.telmenia.com/Cd";

		public const string MenuAccountQuickAccessAurora    = "http://fx.telmenia.com/CQ?c_url=1";
		public const string MenuAccountQuickAccessSydalin   = "http://fx.telmenia.com/Cd?c_url=1";

		public const string MenuAccountMySoftwareAurora     = "http://fx.telmenia.com/CQ?c_url=2";
		public const string MenuAccountMySoftwareSydalin    = "http://fx.telmenia.com/Cd?c_url=2";

		public const string MenuAccountPhotoContestsAurora  = "http://fx.telmenia.com/CQ?c_url=3";
		public const string MenuAccountPhotoContestsSydalin = "http://fx.telmenia.com/Cd?c_url=3";

		public const string MenuAccountExclusiveVideosAurora= "http://fx.telmenia.com/CQ?c_url=4";
		public const string MenuAccountExclusiveVideosSydalin="http://fx.telmenia.com/Cd?c_url=4";

		public const string MenuAccountContactEvderiaAurora  = "http://fx.telmenia.com/CQ?c_url=5";
		public const string MenuAccountContactEvderiaSydalin  = "http://fx.telmenia.com/Cd?c_url=5";

		/// <summary>
		/// Help menu links per product: the user guide base alone, then c_url=1 for video tutorials
		/// and c_url=2 for the blog.
		/// </summary>
		public const string MenuHelpUserGuideAurora         = "http://fx.telmenia.com/CN";
		public const string MenuHelpUserGuideSydalin        = "http://fx.telmenia.com/Cb";

		public const string MenuHelpVideoTutorialsAurora    = "http://fx.telmenia.com/CN?c_url=1";
		public const string MenuHelpVideoTutorialsSydalin   = "http://fx.telmenia.com/Cb?c_url=1";

		public const string MenuHelpEvderiaBlogAurora        = "http://fx.telmenia.com/CN?c_url=2";
		public const string MenuHelpEvderiaBlogSydalin       = "http://fx.telmenia.com/Cb?c_url=2";
	}
}
