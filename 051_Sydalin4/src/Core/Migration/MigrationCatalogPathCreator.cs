using System.Threading.Tasks;
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin4.Core.Migration
{
    /// <summary>
    /// Gives the catalog that the migration has just produced.
    /// </summary>
    public class MigrationCatalogPathCreator : ICatalogPathCreator
    {
        private readonly string _catalogPath;

        public MigrationCatalogPathCreator(string catalogPath)
        {
            _catalogPath = catalogPath;
        }

        public Task<string> GetCatalogPathAsync() => Task.FromResult(_catalogPath);
    }
}
