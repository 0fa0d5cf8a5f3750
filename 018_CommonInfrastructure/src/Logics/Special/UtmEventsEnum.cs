/*
 * UTM events, each tagged with a UtmAttribute that holds a source, a medium and a label string.
 */
using Common.Enums.Analytics;

namespace Common.Infrastructure.Logics.Special;
public enum UtmEventsEnum
{
    /// <summary>
    /// None has no attribute, so code that reads UtmAttribute must handle its absence.
    /// </summary>
    None,

    /// <summary>
    /// Every tagged member uses UtmMedium.InApp. The Upgrade source covers the members from here
    /// down to UpgradeGenTools.
    /// </summary>
    [UtmAttribute(UtmSource.Upgrade, UtmMedium.InApp, "upgrade_button")]
    UpgradeButton,
    [UtmAttribute(UtmSource.Upgrade, UtmMedium.InApp, "upgrade_plan_menu")]
    UpgradePlanMenu,
    /// <summary>
    /// The "sydalin_menu" label is shared with ReferralSydalinMenu; only the source separates the
    /// two events.
    /// </summary>
    [UtmAttribute(UtmSource.Upgrade, UtmMedium.InApp, "sydalin_menu")]
    UpgradeSydalinMenu,
    [UtmAttribute(UtmSource.Upgrade, UtmMedium.InApp, "my_plan_sydalin_menu")]
    MyPlanSydalinMenu,
    [UtmAttribute(UtmSource.Upgrade, UtmMedium.InApp, "my_plan_menu")]
    MyPlanMenu,
    [UtmAttribute(UtmSource.Upgrade, UtmMedium.InApp, "upgrade_banner")]
    UpgradeBanner,
    [UtmAttribute(UtmSource.Upgrade, UtmMedium.InApp, "upgrade_gen_tools")]
    UpgradeGenTools,
    /// <summary>
    /// Referral members follow. ReferralAccountMenu and ReferralLeftSidebar have labels that no
    /// other member in this enum uses.
    /// </summary>
    [UtmAttribute(UtmSource.Referral, UtmMedium.InApp, "account_menu")]
    ReferralAccountMenu,
    [UtmAttribute(UtmSource.Referral, UtmMedium.InApp, "left_sidebar")]
    ReferralLeftSidebar,
    [UtmAttribute(UtmSource.Referral, UtmMedium.InApp, "sydalin_menu")]
    ReferralSydalinMenu,
}
