using Common.Core.DataModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Managers;
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Interface for saving file after plugin process.
    /// </summary>
    public interface IPluginSaver
    {
        /// <summary>
        /// Load smart object in provided path.
        /// </summary>
        /// <param name="path">Document path.</param>
        /// <param name="cacheManager">Cache manager.</param>
        /// <param name="catalogPathsProvider">Catalog paths provider.</param>
        /// <param name="isSyncState">Sync state flag.</param>
        /// <returns>State info.</returns>
        StateInfo LoadSmartObject(string path, Common.Infrastructure.Interfaces.Managers.ICacheManager cacheManager, IDAMCatalogPathsProvider catalogPathsProvider, bool isSyncState);

        /// <summary>
        /// Save document according to the selected preference for the specified document.
        /// </summary>
        /// <param name="pathToDocument">Path to document.</param>
        /// <param name="cacheManager">Cache manager.</param>
        /// <param name="state">State.</param>
        /// <param name="resources">Resources.</param>
        /// <returns>True is succsessfull updated.</returns>
        bool SaveDocumentPluginSmart(string pathToDocument, Common.Infrastructure.Interfaces.Managers.ICacheManager cacheManager, string state, List<string> resources);
    }
}
