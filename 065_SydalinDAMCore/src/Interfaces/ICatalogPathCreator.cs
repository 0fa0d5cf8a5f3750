using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Works out which catalog file to open.
    /// </summary>
    public interface ICatalogPathCreator
    {
        Task<string> GetCatalogPathAsync();
    }
}
