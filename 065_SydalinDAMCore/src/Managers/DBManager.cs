/*
 * Forwards opening and saving to DBContext under one lock, so an open and a save never overlap on
 * the context. The path and catalog getters read the context without locking.
 */
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Keeps the catalog in its file through the shared DBContext.
    /// </summary>
    public class DBManager : IDBManager
    {
        private readonly DBContext _context;
        /// <summary>
        /// Private to this instance, so only calls made through this DBManager are serialized.
        /// </summary>
        private readonly object _lock = new object();

        public DBManager(DBContext context)
        {
            _context = context;
        }

        public string CatalogFilePath => _context.CatalogFilePath;

        public CatalogModel Catalog => _context.Catalog;

        public void OpenCatalog(string catalogFilePath)
        {
            lock (_lock)
            {
                _context.Open(catalogFilePath);
            }
        }

        public void SaveCatalog()
        {
            lock (_lock)
            {
                _context.Save();
            }
        }
    }
}
