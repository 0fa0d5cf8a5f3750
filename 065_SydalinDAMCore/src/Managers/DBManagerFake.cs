using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Plug-in mode has no catalog file: the catalog lives in memory for the session.
    /// </summary>
    public class DBManagerFake : IDBManager
    {
        public string CatalogFilePath { get; private set; }

        public CatalogModel Catalog { get; private set; } = new CatalogModel();

        public void OpenCatalog(string catalogFilePath)
        {
            CatalogFilePath = catalogFilePath;
            Catalog = new CatalogModel();
        }

        public void SaveCatalog()
        {
        }
    }
}
