namespace Sydalin.DAM.Infrastructure.Enums
{
    /// <summary>
    /// The pick flag of an image in the catalog.
    /// </summary>
    public enum ImageFlagType
    {
        Nothing,
        Flagged,
        Rejected
    }
}
