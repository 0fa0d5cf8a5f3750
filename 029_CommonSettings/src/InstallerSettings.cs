/*
 * Exposes the two install-time analytics flags through IInstallerSettings. They are backed by one
 * InstallSettings object in the application settings folder, and each setter stores the value and
 * saves the file at once.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace Common.Settings
{
    public class InstallerSettings : IInstallerSettings
    {
        public bool IsAnalyticsDisabled
        {
            get { return _installSettings.AnalyticsDisabled; }
            set
            {
                _installSettings.AnalyticsDisabled = value;
                _installSettings.Save();
            }
        }

        public bool IsServerAnalyticsSettingsNotified
        {
            get { return _installSettings.ServerAnalyticsSettingsNotified; }
            set
            {
                _installSettings.ServerAnalyticsSettingsNotified = value;
                _installSettings.Save();
            }
        }

        [InjectionConstructor]
        public InstallerSettings(IPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;

            _installSettings = new InstallSettings(_pathsProvider.GetAppSettingsFolder());
            // Writing defaults when Load fails creates the file on a first start and replaces an
            // unreadable one.
            if (!_installSettings.Load())
            {
                _installSettings.Save();
            }
        }

        private readonly InstallSettings _installSettings;
        private readonly IPathsProvider _pathsProvider;
    }
}
