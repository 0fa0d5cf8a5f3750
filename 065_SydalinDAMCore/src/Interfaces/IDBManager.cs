using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Opens and saves the catalog the managers work on.
    /// </summary>
    public interface IDBManager
    {
        string CatalogFilePath { get; }

        CatalogModel Catalog { get; }

        void OpenCatalog(string catalogFilePath);

        void SaveCatalog();
    }
}
