/*
 * The smallest link contract, included by IOnlineUrlsMinimal, IOnlineUrls and
 * IOnlineUrlsCanUpgradeFromExpress. It covers cross-application image-loading links, statistics
 * endpoints, registration and trial checks, help links and client names.
 */
namespace Common.Infrastructure.Interfaces
{
	public interface IOnlineUrlsBase
	{
		string LoadImageAuroraInSydalin   { get; }
		string LoadImageSydalinInAurora   { get; }
		string LoadImageSeldazaInSydalin { get; }
		string EvderiaCom                  { get; }
		string EvderiaNews                 { get; }
		/// <summary>
		/// The four Statistic members share names with OnlineUrl constants that sit on one host and
		/// differ only in path.
		/// </summary>
		string StatisticEvents            { get; }
		string StatisticOnActivation      { get; }
		string StatisticOnFirstTrial      { get; }
		string StatisticOnHardware        { get; }
        string RegistrationURL            { get; }
        string CheckURL                   { get; }
        string TrialURL                   { get; }
        string MenuHelpReferEarn          { get; }
        string MenuHelpContactEvderia      { get; }
        string MenuHelpTermsOfUse         { get; }
        string SupportUrl                 { get; }
        string CloudClientName { get; }
        string PortfolioClientName { get; }
        string PrintingClientName { get; }
        string PrintingUploadClientName { get; }
    }
}
