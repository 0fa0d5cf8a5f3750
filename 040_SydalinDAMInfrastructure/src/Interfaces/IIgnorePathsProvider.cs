namespace Sydalin.DAM.Infrastructure.Interfaces
{
    /// <summary>
    /// Tells which files an import must leave out of the catalog.
    /// </summary>
    public interface IIgnorePathsProvider
    {
        bool IsIgnored(string path);
    }
}
