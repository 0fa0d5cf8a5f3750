/*
 * Gives the default value of every link and HTTP client name that IOnlineUrlsBase requires. A
 * handful of links read the shared OnlineUrl constants, most return empty strings, and the client
 * names return fixed words. Every member is virtual, so an edition's subclass overrides only the
 * values it has.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// Links shared by every edition. Links this project has no address for are empty, so a
    /// request to them fails; an edition overrides the ones it has. The *ClientName members name
    /// the HTTP clients the requests go through.
    /// </summary>
    public abstract class OnlineUrlsBase : IOnlineUrlsBase
    {
        /// <summary>
        /// These image-exchange links and the main site link come from the shared OnlineUrl
        /// constants, so every edition uses the same values unless it overrides them.
        /// </summary>
        public virtual string LoadImageAuroraInSydalin => OnlineUrl.LoadImageAuroraInSydalin;
        public virtual string LoadImageSydalinInAurora => OnlineUrl.LoadImageSydalinInAurora;
        public virtual string LoadImageSeldazaInSydalin => OnlineUrl.LoadImageSeldazaInSydalin;
        public virtual string EvderiaCom => OnlineUrl.EvderiaCom;
        public virtual string EvderiaNews => string.Empty;
        /// <summary>
        /// Four statistics links also come from the shared constants. BatchStatisticEvents, further
        /// down, is empty, so an edition that sends batched statistics must override that member on
        /// its own.
        /// </summary>
        public virtual string StatisticEvents => OnlineUrl.StatisticEvents;
        public virtual string StatisticOnActivation => OnlineUrl.StatisticOnActivation;
        public virtual string StatisticOnFirstTrial => OnlineUrl.StatisticOnFirstTrial;
        public virtual string StatisticOnHardware => OnlineUrl.StatisticOnHardware;
        public virtual string RegistrationURL => string.Empty;
        public virtual string CheckURL => string.Empty;
        public virtual string TrialURL => string.Empty;
        public virtual string MenuHelpReferEarn => string.Empty;
        public virtual string MenuHelpContactEvderia => string.Empty;
        public virtual string MenuHelpTermsOfUse => string.Empty;
        public virtual string SupportUrl => string.Empty;
        public virtual string GetNewAugmentedSkyObjects => string.Empty;
        public virtual string EvderiaAcademy => string.Empty;
        public virtual string Marketpalce => string.Empty;
        /// <summary>
        /// Client names have fixed non-empty defaults, while the matching addresses, such as
        /// CloudAPIURL and PortfolioAPIURL, default to empty. The name and the address are
        /// overridden independently.
        /// </summary>
        public virtual string CloudClientName => "Cloud";
        public virtual string PortfolioClientName => "Portfolio";
        public virtual string PrintingClientName => "Printing";
        public virtual string PrintingUploadClientName => "PrintingUpload";
        public virtual string AccountCongratulationsViewURL => string.Empty;
        public virtual string ActivationView => string.Empty;
        /// <summary>
        /// The Store-specific links, ActivationViewWinStore and PurchaseWinStore, have their own
        /// empty defaults next to the general ActivationView. An edition overrides each one it
        /// needs.
        /// </summary>
        public virtual string ActivationViewWinStore => string.Empty;
        public virtual string AiAssistantApiUrl => string.Empty;
        /// <summary>
        /// AiAssistantApiUrl defaults to empty, so requests through this client have no target
        /// until an edition supplies the address.
        /// </summary>
        public virtual string AiAssistantClientName => "AiAssistant";
        public virtual string BatchStatisticEvents => string.Empty;
        public virtual string CloudAPIURL => string.Empty;
        public virtual string DynamicBannerURL => string.Empty;
        public virtual string FeatureFeedbackUrl => string.Empty;
        public virtual string FeatureFeedbackViewUrl => string.Empty;
        public virtual string FeedbackUrl => string.Empty;
        public virtual string GenEraseURL => string.Empty;
        public virtual string GenResultEraseURL => string.Empty;
        public virtual string GetPush => string.Empty;
        public virtual string LogOut => string.Empty;
        public virtual string MarketplaceArrivals => string.Empty;
        public virtual string MembershipPromo => string.Empty;
        public virtual string PortfolioAPIURL => string.Empty;
        public virtual string PurchaseWinStore => string.Empty;
        public virtual string ReferralPage => string.Empty;
        public virtual string RestorationApiURL => string.Empty;
        /// <summary>
        /// ShortLinkHost stays empty next to this client name, so short links need both members set
        /// by the edition.
        /// </summary>
        public virtual string ShortLinkClientName => "ShortLink";
        public virtual string ShortLinkHost => string.Empty;
        public virtual string ShowListLicenses => string.Empty;
        public virtual string ShowNpsUrl => string.Empty;
        public virtual string Survey => string.Empty;
        public virtual string SurveyApi => string.Empty;
        public virtual string SurveyInteractionApi => string.Empty;
        public virtual string UpgradeFreemium => string.Empty;
        public virtual string UploadWebPage => string.Empty;
        public virtual string UserAuthURL => string.Empty;
        /// <summary>
        /// The user information links, by account and by license, are separate members and are
        /// overridden separately.
        /// </summary>
        public virtual string UserInfo => string.Empty;
        public virtual string UserInfoByLicense => string.Empty;
        public virtual string VotingUrl => string.Empty;
        public virtual string WebConfigurationURL => string.Empty;
        public virtual string WebPage => string.Empty;
        public virtual string WebViewTokenURL => string.Empty;
        /// <summary>
        /// Empty by default like the other web endpoints above. Questionnaire answers have no
        /// target until an edition sets one.
        /// </summary>
        public virtual string QuestionnaireAnswersURL => string.Empty;
    }
}
