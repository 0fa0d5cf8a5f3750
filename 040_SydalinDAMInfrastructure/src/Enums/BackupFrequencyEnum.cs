namespace Sydalin.DAM.Infrastructure.Enums
{
    /// <summary>
    /// How often the catalog is backed up.
    /// </summary>
    public enum BackupFrequencyEnum
    {
        Never,
        EveryLaunch,
        Daily,
        Weekly,
        Monthly
    }
}
