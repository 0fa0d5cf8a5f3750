/*
 * Holds two settable flags: whether analytics is disabled, and whether server analytics settings
 * were notified.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IInstallerSettings
    {
        bool IsAnalyticsDisabled { get; set; }
        bool IsServerAnalyticsSettingsNotified { get; set; }

    }
}
