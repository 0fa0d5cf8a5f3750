namespace Sydalin.DAM.Infrastructure.Interfaces
{
    /// <summary>
    /// Where the catalog file lives: the one in use and the default for a new catalog.
    /// </summary>
    public interface IDAMCatalogPathsProvider
    {
        string CurrentCatalogFilePath { get; }

        string DefaultCatalogFolderPath { get; }

        string CatalogFileExtension { get; }
    }
}
