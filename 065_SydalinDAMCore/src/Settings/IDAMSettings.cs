/*
 * Exposes the user settings as plain properties plus Load and Save; implementations read the
 * stored file in Load and write it in Save.
 */
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Settings
{
    /// <summary>
    /// The catalog's user settings. Every setter saves the file.
    /// </summary>
    public interface IDAMSettings
    {
        string LastCatalogPath { get; set; }
        bool IsFirstLaunch { get; set; }
        bool IsNewOnboardingNeeded { get; set; }
        int LaunchNumber { get; set; }
        bool IsHistogramVisible { get; set; }
        BackupFrequencyEnum BackupFrequency { get; set; }
        long MaxCacheBackupsSizeInBytes { get; set; }
        bool AlwaysApplyWithoutProOnPreset { get; set; }
        bool AlwaysApplyWithoutProFeatureOnPreset { get; set; }

        /// <summary>
        /// Expected before any setter is used, since each setter saves.
        /// </summary>
        void Load();
        void Save();
    }
}
