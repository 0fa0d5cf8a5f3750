namespace Common.Infrastructure.Helpers
{
    /// <summary>
    /// Unknown is declared first, so it is the value of any field that was never set.
    /// </summary>
    public enum InstallVariantEnum
    {
        Unknown,
        Direct,
        MsStore,
        Steam,
    }
}
