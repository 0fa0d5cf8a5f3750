using Common.Settings;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.PreferencesDialog.ViewModels;
using Unity;

namespace Sydalin4.Tests.Catalog
{
    public class PreferencesTests
    {
        private class InstallerSettings : IInstallerSettings
        {
            public bool IsAnalyticsDisabled { get; set; }

            public bool IsServerAnalyticsSettingsNotified { get; set; }
        }

        [Fact]
        public void The_dialog_shows_the_stored_backup_choice_in_100_MiB_steps_up_to_10_GiB()
        {
            var previous = SettingsProvider.DAMSettings;
            var folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                TestProgram.Container.RegisterInstance<IInstallerSettings>(new InstallerSettings { IsAnalyticsDisabled = true });
                SettingsProvider.DAMSettings = new DAMSettings(Path.Combine(folder, "DAMSettings.json"));
                SettingsProvider.DAMSettings.BackupFrequency = BackupFrequencyEnum.Daily;
                SettingsProvider.DAMSettings.MaxCacheBackupsSizeInBytes = 3L * 104857600;

                var preferences = new PreferencesViewModel();

                Assert.Equal(Enum.GetValues<BackupFrequencyEnum>(), preferences.BackupFrequencyTypes.Select(x => x.BackupFrequencyType));
                Assert.Equal(BackupFrequencyEnum.Daily, preferences.SelectedBackupFrequency.BackupFrequencyType);
                Assert.Equal("Once a day", preferences.SelectedBackupFrequency.Title);
                Assert.Equal(3L * preferences.SliderTickFrequencyInBytes, preferences.MaxBackupSizeBytes);
                Assert.Equal(preferences.SliderTickFrequencyInBytes, preferences.MinBackupSizeInBytesLimit);
                Assert.Equal(10L * 1024 * 1024 * 1024, preferences.MaxBackupSizeInBytesLimit);
                Assert.False(preferences.IsAnalyticsAllowed);
            }
            finally
            {
                SettingsProvider.DAMSettings = previous;
            }
        }
    }
}
