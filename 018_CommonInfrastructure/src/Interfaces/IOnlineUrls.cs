/*
 * Read-only strings for an application's web pages, service endpoints and related names, extending
 * the smaller IOnlineUrlsMinimal and IOnlineUrlsBase contracts. Many property names are OnlineUrl
 * constant names with the product suffix removed, such as Buy for BuyAurora or OnFirstTrial for
 * OnFirstTrialAurora.
 */
namespace Common.Infrastructure.Interfaces
{
	/// <summary>
	/// IOnlineUrlsBase is inherited both directly and through IOnlineUrlsMinimal. C# treats these
	/// as one, so an implementing class supplies each base property once.
	/// </summary>
	public interface IOnlineUrls : IOnlineUrlsMinimal, IOnlineUrlsBase
	{
		/// <summary>
		/// Among the OnlineUrl constants named like Buy, OnFirstTrial and OnActivated, the last two
		/// are the Buy link plus c_url=1 and c_url=2.
		/// </summary>
		string Buy                       { get; }
		string GetLutFiles               { get; }
		string GetMorePresets            { get; }
		string GetNewSkyImages           { get; }
		string LoadImageMorePresets      { get; }
		string LoadImageTutorial         { get; }
		string LoadImageUserGuide        { get; }
		string MenuAccountContactEvderia  { get; }
		string MenuAccountExclusiveVideos{ get; }
		string MenuAccountLogIn          { get; }
		string MenuAccountMySoftware     { get; }
		string MenuAccountPhotoContests  { get; }
		string MenuAccountQuickAccess    { get; }
		string MenuAccountUserDevices    { get; }
		string MenuHelpEvderiaBlog        { get; }
		string MenuHelpUserGuide         { get; }
		string MenuHelpVideoTutorials    { get; }
		string OnActivated               { get; }
		string OnFirstTrial              { get; }
		string Purchase                  { get; }
		/// <summary>
		/// The OnlineUrl constants named like UpdateInstaller hold setup file names, not addresses.
		/// </summary>
		string UpdateInstaller           { get; }
		string UpdateServer              { get; }
		string Upgrade                   { get; }
		string GetNewAugmentedSkyObjects { get; }	
		string EvderiaAcademy             { get; }
		string Marketpalce               { get; }
		string AccountCongratulationsViewURL { get; }
		string ActivationView { get; }
		string ActivationViewWinStore { get; }
		string AiAssistantApiUrl { get; }
		string AiAssistantClientName { get; }
		string BatchStatisticEvents { get; }
		string CloudAPIURL { get; }
		string DynamicBannerURL { get; }
		string FeatureFeedbackUrl { get; }
		string FeatureFeedbackViewUrl { get; }
		string FeedbackUrl { get; }
		string GenEraseURL { get; }
		string GenResultEraseURL { get; }
		string GetPush { get; }
		string LogOut { get; }
		string MarketplaceArrivals { get; }
		string MembershipPromo { get; }
		string PortfolioAPIURL { get; }
		string PurchaseWinStore { get; }
		string ReferralPage { get; }
		string RestorationApiURL { get; }
		string ShortLinkClientName { get; }
		string ShortLinkHost { get; }
		string ShowListLicenses { get; }
		string ShowNpsUrl { get; }
		string Survey { get; }
		string SurveyApi { get; }
		string SurveyInteractionApi { get; }
		string UpgradeFreemium { get; }
		string UploadWebPage { get; }
		string UserAuthURL { get; }
		string UserInfo { get; }
		string UserInfoByLicense { get; }
		string VotingUrl { get; }
		string WebConfigurationURL { get; }
		string WebPage { get; }
		string WebViewTokenURL { get; }
		string QuestionnaireAnswersURL { get; }
	}
}
