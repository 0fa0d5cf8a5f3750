using Common.Localizer.Helpers;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Infrastructure.Helpers
{
    /// <summary>
    /// The translated title and description shown for each backup frequency.
    /// </summary>
    public static class BackupFrequencyEnumHelper
    {
        public static string GetTitle(BackupFrequencyEnum frequency)
        {
            switch (frequency)
            {
                case BackupFrequencyEnum.Never:
                    return TranslatorExtension.Translate("Never");
                case BackupFrequencyEnum.EveryLaunch:
                    return TranslatorExtension.Translate("Every launch");
                case BackupFrequencyEnum.Daily:
                    return TranslatorExtension.Translate("Once a day");
                case BackupFrequencyEnum.Weekly:
                    return TranslatorExtension.Translate("Once a week");
                default:
                    return TranslatorExtension.Translate("Once a month");
            }
        }

        public static string GetDescription(BackupFrequencyEnum frequency)
        {
            switch (frequency)
            {
                case BackupFrequencyEnum.Never:
                    return TranslatorExtension.Translate("The catalog is never backed up");
                case BackupFrequencyEnum.EveryLaunch:
                    return TranslatorExtension.Translate("The catalog is backed up every time the application starts");
                case BackupFrequencyEnum.Daily:
                    return TranslatorExtension.Translate("The catalog is backed up on the first launch of each day");
                case BackupFrequencyEnum.Weekly:
                    return TranslatorExtension.Translate("The catalog is backed up on the first launch of each week");
                default:
                    return TranslatorExtension.Translate("The catalog is backed up on the first launch of each month");
            }
        }
    }
}
