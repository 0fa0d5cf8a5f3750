using Common.Infrastructure.ApplicationEnvironment;

namespace Sydalin.DAM.Infrastructure.Interfaces
{
    /// <summary>
    /// The application paths plus the catalog paths of the photo catalog.
    /// </summary>
    public interface IDAMPathsProvider : IPathsProvider
    {
        IDAMCatalogPathsProvider CatalogPathsProvider { get; }
    }
}
