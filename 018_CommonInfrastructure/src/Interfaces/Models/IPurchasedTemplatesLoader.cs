/*
 * A template loader that can also load the purchased template collection asynchronously.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface IPurchasedTemplatesLoader :
        ITemplatesLoader
    {
        Task LoadPurchasedTemplateCollectionAsync();
    }
}
