/*
 * Loads a template collection from a path asynchronously and returns a string result.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface ITemplatesLoader
    {
        Task<string> LoadTemplateCollectionAsync(string templateCollectionPath);
    }
}
