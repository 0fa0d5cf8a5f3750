namespace Common.Infrastructure.Interfaces
{
	/// <summary>
	/// This joins the minimal and base link sets with the product-specific links.
	/// </summary>
	public interface IOnlineUrls : IOnlineUrlsMinimal, IOnlineUrlsBase
	{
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
		string UpdateInstaller           { get; }
		string UpdateServer              { get; }
		string Upgrade                   { get; }
		string GetNewAugmentedSkyObjects { get; }	
		string EvderiaAcademy             { get; }
		/// <summary>
		/// The member name Marketpalce is spelled as it stands; implementers must match it.
		/// </summary>
		string Marketpalce               { get; }
	}
}
