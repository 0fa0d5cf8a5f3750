/*
 * Supplies the fixed web addresses for updates, purchases, help and account menus, content
 * downloads and troubleshooting, implementing IOnlineUrls on top of OnlineUrlsBase. Each property
 * is an expression body returning a constant string, so every read gives the same address and
 * nothing is built or looked up at run time.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts;

public class ApertyOnlineUrls : OnlineUrlsBase, IOnlineUrls
{
    public string UpdateServer => "http://update.vendor.example";
    public string Upgrade => "https://vendor.example/web-view/upgrade-aperty";
    public string Purchase => "https://vendor.example/web-view/aperty/trial-funnel";
    /// <summary>
    /// Second update host, exposed as its own property beside UpdateServer.
    /// </summary>
    public string UpdateServerCn => "http://update-cn.example";
    public string PurchaseWinStore => "https://vendor.example/web-view/aperty/trial-funnel-winstore";
    public string PurchaseDesktop => "https://vendor.example/web-view/aperty/plugin-funnel";

    /// <summary>
    /// The links from here on share one redirect host and differ only in path and c_url query
    /// value, so retargeting one means editing just that suffix.
    /// </summary>
    public string OnFirstTrial => "http://links.example/FL";
    public string OnActivated => "http://links.example/FF?c_url=8";
    public string MenuHelpUserGuide => "http://links.example/FF?c_url=14";
    public string MenuHelpEvderiaBlog => "http://links.example/FF?c_url=15";


    /// <summary>
    /// Unlike the other properties, this one overrides OnlineUrlsBase, so code reading the
    /// base-class member also gets this address.
    /// </summary>
    public override string MenuHelpTermsOfUse => "http://links.example/FF?c_url=18";
    public string MenuAccountQuickAccess => "http://links.example/EK?c_url=1";
    public string MenuAccountMySoftware => "http://links.example/FF?c_url=4";
    public string MenuAccountMySettings => "http://links.example/FF?c_url=5";
    public string MenuAccountContactEvderia => "http://links.example/FF?c_url=6";

    /// <summary>
    /// Content links for sky, overlay, texture, template and augmented sky object downloads.
    /// </summary>
    public string GetNewSkyImages => "http://links.example/EQ";
    public string GetNewOverlayImages => "http://links.example/Ff";
    public string GetMoreTextures => "http://links.example/Fw";
    public string BuyTemplates => "http://links.example/EU";
    public string GetNewAugmentedSkyObjects => "http://links.example/EQ?c_url=1";

    public string BuyFromPlugin => "http://links.example/CG";
    public string BuyAuroraFromPlugin => "http://links.example/Eq";

    public string MembershipPromo => "https://vendor.example/web-view/panel-popup-sydalin-x";
    public string ReferralPage => "https://vendor.example/web-view/panel-popup-referral";
    /// <summary>
    /// Community articles for the timeout and database-opening failure cases.
    /// </summary>
    public string ConnectionTimedOut => "https://community.vendor.example/hc/en-us/community/posts/6426884700818-The-connection-has-timed-out-Check-your-internet-antivirus-or-firewall-settings-and-try-again-Solutions";

    public string DatabaseOpeningFailed => "https://community.vendor.example/hc/en-us/community/posts/6427806450834-Database-Opening-failed-Solutions";

    public string MenuHelpContactSupport => "http://links.example/FF?c_url=11";
    public string MenuHelpReleaseNotes => "http://links.example/FF?c_url=13";
    public string MenuHelpOnboarding => "http://links.example/FF?c_url=17";
    public string MenuHelpShortcuts => "http://links.example/FF?c_url=16";

    public string HowToApertyPlugin => "https://support.example/about-aperty/using-aperty-in-the-plug-in-mode";
}
