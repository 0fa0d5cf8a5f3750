/*
 * Wraps one backup frequency enum value with the title and description a helper looks up for it.
 * Both strings are computed once in the constructor, so reading them never calls the helper again.
 */
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.Infrastructure.Helpers;

namespace Sydalin.DAM.PreferencesDialog.DataModels
{
    public class BackupFrequencyDataModel
    {
        public string Title { get; }
        public string Description { get; }
        public BackupFrequencyEnum BackupFrequencyType { get; }
        public BackupFrequencyDataModel(BackupFrequencyEnum backupFrequencyType)
        {
            this.BackupFrequencyType = backupFrequencyType;
            this.Description = BackupFrequencyEnumHelper.GetDescription(backupFrequencyType);
            this.Title = BackupFrequencyEnumHelper.GetTitle(backupFrequencyType);
        }
    }
}
