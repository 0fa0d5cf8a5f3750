/*
 * Shows, asynchronously, a catalog-not-found dialog for the given migrated catalog path.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface ICatalogDialog
    {
        Task ShowCatalogNotFoundDialogAsync(string migratedCatalogPath);
    }
}
