/*
 * Maps each backup frequency to the text shown for it by switching on the value and passing
 * English text to Translate, so a title and its description come from two separate switches that
 * must be kept in step when a frequency is added.
 */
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
                    return "Never".Translate();
                case BackupFrequencyEnum.EveryLaunch:
                    return "Every launch".Translate();
                case BackupFrequencyEnum.Daily:
                    return "Once a day".Translate();
                case BackupFrequencyEnum.Weekly:
                    return "Once a week".Translate();
                // Any value not matched above, Monthly or an undefined integer cast to the enum,
                // gets the monthly title.
                default:
                    return "Once a month".Translate();
            }
        }

        public static string GetDescription(BackupFrequencyEnum frequency)
        {
            switch (frequency)
            {
                case BackupFrequencyEnum.Never:
                    return "The catalog is never backed up".Translate();
                case BackupFrequencyEnum.EveryLaunch:
                    return "The catalog is backed up every time the application starts".Translate();
                case BackupFrequencyEnum.Daily:
                    return "The catalog is backed up on the first launch of each day".Translate();
                case BackupFrequencyEnum.Weekly:
                    return "The catalog is backed up on the first launch of each week".Translate();
                // As in GetTitle, Monthly and any unmatched value share this last branch, so a new
                // enum member would silently be described as monthly.
                default:
                    return "The catalog is backed up on the first launch of each month".Translate();
            }
        }
    }
}
