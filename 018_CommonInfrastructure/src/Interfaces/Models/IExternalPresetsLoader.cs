/*
 * Extends ITemplatesLoader with an asynchronous load of an external preset collection.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Models;

public interface IExternalPresetsLoader : ITemplatesLoader
{
    Task LoadExternalPresetCollectionAsync();
}
