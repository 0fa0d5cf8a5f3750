/*
 * Holds every setting in one private Data object, which Load replaces wholesale and Save writes
 * out whole as indented JSON. Each property setter writes the full file at once, so Load must come
 * first: a setter called before it would overwrite the stored file with defaults plus that one
 * value. The file path is either given to the constructor or worked out on each call from the
 * paths provider registered in the container. Without either, the settings stay in memory only.
 */
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;
using Sydalin.DAM.Infrastructure.Enums;
using Unity;

namespace Sydalin.DAM.Core.Settings
{
    /// <summary>
    /// Keeps the catalog settings in DAMSettings.json in the application settings folder.
    /// </summary>
    public class DAMSettings : IDAMSettings
    {
        private const string FileName = "DAMSettings.json";

        private readonly string _filePath;
        private Data _data = new Data();

        public DAMSettings()
        {
        }

        public DAMSettings(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// Like every setter below, this stores the value and saves at once, even when the value is
        /// unchanged.
        /// </summary>
        public string LastCatalogPath { get => _data.LastCatalogPath; set { _data.LastCatalogPath = value; Save(); } }
        public bool IsFirstLaunch { get => _data.IsFirstLaunch; set { _data.IsFirstLaunch = value; Save(); } }
        public bool IsNewOnboardingNeeded { get => _data.IsNewOnboardingNeeded; set { _data.IsNewOnboardingNeeded = value; Save(); } }
        public int LaunchNumber { get => _data.LaunchNumber; set { _data.LaunchNumber = value; Save(); } }
        public bool IsHistogramVisible { get => _data.IsHistogramVisible; set { _data.IsHistogramVisible = value; Save(); } }
        public BackupFrequencyEnum BackupFrequency { get => _data.BackupFrequency; set { _data.BackupFrequency = value; Save(); } }
        public long MaxCacheBackupsSizeInBytes { get => _data.MaxCacheBackupsSizeInBytes; set { _data.MaxCacheBackupsSizeInBytes = value; Save(); } }
        public bool AlwaysApplyWithoutProOnPreset { get => _data.AlwaysApplyWithoutProOnPreset; set { _data.AlwaysApplyWithoutProOnPreset = value; Save(); } }
        public bool AlwaysApplyWithoutProFeatureOnPreset { get => _data.AlwaysApplyWithoutProFeatureOnPreset; set { _data.AlwaysApplyWithoutProFeatureOnPreset = value; Save(); } }

        public void Load()
        {
            var path = GetFilePath();
            try
            {
                // Fields missing from the JSON keep the Data initializer defaults, and a file
                // holding just null also yields a fresh Data.
                _data = path != null && File.Exists(path)
                    ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(path)) ?? new Data()
                    : new Data();
            }
            catch (Exception ex)
            {
                // A file that can't be read gives the defaults, as the other settings files do.
                Log.Warning(ex);
                _data = new Data();
            }
        }

        public void Save()
        {
            var path = GetFilePath();
            if (path == null)
            {
                return;
            }

            // Creates the settings folder on the first save; write errors here are not caught and
            // reach the code that set the property.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(_data, Formatting.Indented));
        }

        /// <summary>
        /// Without an explicit path the file sits in the settings folder of the registered paths
        /// provider; with neither, the settings live in memory only.
        /// </summary>
        private string GetFilePath()
        {
            if (_filePath != null)
            {
                return _filePath;
            }

            // Resolved on each call, so a paths provider registered after construction is still
            // picked up by the next Load or Save.
            var container = IOContainer.Instance;
            if (container == null || !container.IsRegistered<IPathsProvider>())
            {
                return null;
            }

            return Path.Combine(container.Resolve<IPathsProvider>().GetAppSettingsFolder(), FileName);
        }

        private class Data
        {
            public string LastCatalogPath { get; set; }
            /// <summary>
            /// With no file, or an unreadable one, the settings start as a first launch that needs
            /// onboarding.
            /// </summary>
            public bool IsFirstLaunch { get; set; } = true;
            public bool IsNewOnboardingNeeded { get; set; } = true;
            public int LaunchNumber { get; set; }
            public bool IsHistogramVisible { get; set; }
            public BackupFrequencyEnum BackupFrequency { get; set; } = BackupFrequencyEnum.Weekly;
            /// <summary>
            /// 1073741824 bytes is 1 GiB.
            /// </summary>
            public long MaxCacheBackupsSizeInBytes { get; set; } = 1073741824;
            public bool AlwaysApplyWithoutProOnPreset { get; set; }
            public bool AlwaysApplyWithoutProFeatureOnPreset { get; set; }
        }
    }
}
