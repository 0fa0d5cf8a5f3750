/*
 * Saves and loads documents together with a plugin state file kept at the cache manager's document
 * path. Saving writes the state first and then saves the document with the path of that state.
 * Loading returns an empty state unless the document loads. When asked to sync, it also converts
 * the loaded state through the state handler, leaving out tools reported as not supported.
 */
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using ICacheManager = Common.Infrastructure.Interfaces.Managers.ICacheManager;
using Common.Core.Storages;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;

namespace Common.Core.Managers;

public class PluginSaver : IPluginSaver
{
    private readonly PluginStateFile _pluginStateFile;
    private readonly IStateHandler _stateHandler;
    private readonly ILockedToolsHelper _lockedToolsHelper;

    public PluginSaver(IStateHandler stateHandler, ILockedToolsHelper lockedToolsHelper)
    {
        _stateHandler = stateHandler;
        _lockedToolsHelper = lockedToolsHelper;
        _pluginStateFile = new PluginStateFile();
    }

    public bool SaveDocumentPluginSmart(string pathToDocument, ICacheManager cacheManager, string state, List<string> resources)
    {
        var stateInfo = new StateInfo(state, resources);
        // The state file must be written first, because its path is passed to SaveDocumentFile.
        var statePath = _pluginStateFile.SaveState(stateInfo, cacheManager.DocumentPath);
        return cacheManager.SaveDocumentFile(pathToDocument, state, resources, statePath);
    }

    public StateInfo LoadSmartObject(string path, ICacheManager cacheManager, IDAMCatalogPathsProvider catalogPathsProvider, bool isSyncState)
    {
        // This empty default is returned whenever the document fails to load.
        var state = new StateInfo(string.Empty, new List<string>());
        if (cacheManager.LoadDocumentFile(path))
        {
            state = _pluginStateFile.LoadState(cacheManager.DocumentPath);

            if (isSyncState)
            {
                var notSupportedTools = _lockedToolsHelper.GetNotSupportedTools();
                // A null loaded state, or a null State in it, becomes an empty string here.
                var stateSetting = new StateSettings(catalogPathsProvider.GetCacheFolderPath(), state?.State ?? "");

                var createdState = _stateHandler.ConvertToUniversal(stateSetting, string.Empty, notSupportedTools);
                // The converted FilePath takes the place that the state string holds in the
                // unconverted result.
                state = new StateInfo(createdState.FilePath, createdState.Resources);
            }
        }

        return state;
    }
}
