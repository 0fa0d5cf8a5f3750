/*
 * Analytics flags that InstallerSettings reads from and saves to InstallSettings.xml.
 */
namespace Common.Settings
{
    public interface IInstallerSettings
    {
        bool IsAnalyticsDisabled { get; set; }
        bool IsServerAnalyticsSettingsNotified { get; set; }
    }
}
