/*
 * Saves, applies, deletes and defaults workspaces for an image document's current layer, handing
 * storage to the workspaces manager and layer changes to the layers manager. Calls that change
 * workspace or layer state run under one shared lock object. Saving a workspace then applies it
 * through SetWorkspace, which adds a translated history step on a background task and, from
 * certain editing modules, moves navigation to the workspace filters view. Setting or defaulting a
 * workspace only looks workspaces up in the optional workspaces list, so without that list both
 * return without changes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace Common.Core.Services
{
    public class WorkspacesService
    {
        #region Private variables

        private readonly object _syncObject;

        private readonly IDispatcher _dispatcher;

        private readonly IHistoryService _historyService;

        private readonly ILayersManager _layersManager;

        private readonly IWorkspacesManager _workspacesManager;

        private readonly IWorkspacesList _workspacesList;

        #endregion Private variables

        #region .ctor

        public WorkspacesService(IDispatcher dispatcher,
            IHistoryService historyService,
            ILayersManager layersManager,
            IWorkspacesManager workspacesManager,
            [AllowNull] IWorkspacesList workspacesList)
        {
            _syncObject = new object();
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            _historyService = historyService.OrThrowIfNull(nameof(historyService));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _workspacesManager = workspacesManager.OrThrowIfNull(nameof(workspacesManager));
            _workspacesList = workspacesList;
        }

        #endregion .ctor

        public string SaveWorkspace(IImageDocument document, string newWorkspaceName, CancellationToken cancellationToken)
        {
            string newWorkspaceIdentifier = string.Empty;

            lock (_syncObject)
            {
                var selectedLayer = document.CurrentLayer;

                // With no current layer the result is null, unlike the empty string returned when
                // the manager yields no identifier.
                if (selectedLayer == null)
                    return null;

                newWorkspaceIdentifier = _workspacesManager.SaveWorkspace(newWorkspaceName, selectedLayer.FiltersGroup);
            }

            // The new workspace is applied after the lock is released, and only when the manager
            // returned a non-empty identifier.
            if (!string.IsNullOrEmpty(newWorkspaceIdentifier))
            {
                SetWorkspace(document, newWorkspaceIdentifier, cancellationToken);
            }

            return newWorkspaceIdentifier;
        }

        public void LoadUserWorkspaces()
        {
            _workspacesManager.LoadUserWorkspaces();
        }

        public void DeleteWorkspace(string workspaceId)
        {
            _workspacesManager.DeleteWorkspace(workspaceId);
        }

        /// <summary>
        /// Смена воркспейса
        /// </summary>
        public void SetWorkspace(IImageDocument document, string workspaceId, CancellationToken cancellationToken)
        {
            var selectedLayer = document.CurrentLayer;

            if (selectedLayer == null)
                return;

            var selectedWorkspace = _workspacesList?.GetWorkspace(workspaceId);

            if (selectedWorkspace == null)
                return;

            // Skips reapplying when the layer already uses this workspace and has no pending
            // changes to it.
            if ((selectedLayer.WorkspaceIdentifier == selectedWorkspace.Identifier) &&
                !selectedLayer.IsWorkspaceChanged)
                return;

            lock (_syncObject)
            {
                // The current layer is read again from the document inside the lock rather than
                // reusing selectedLayer.
                _layersManager.SetWorkspace(document, _dispatcher, document.CurrentLayer.ID, workspaceId, cancellationToken);
            }

            // The task is not awaited, so SetWorkspace returns and navigation may happen before
            // the history step is recorded.
            Task.Factory.StartNew(
                () =>
                {
                    string message = string.Format(("Workspace {0}: Selected").Translate(), selectedWorkspace.Name);

                    _historyService.AddStep(message, cancellationToken);
                });

            var moduleId = NavigationManager.Instance.GetCurrentModule();

            // Only from these tool modules does the view switch to the workspace filters; any
            // other module stays where it is.
            if ((moduleId == NavigationToViewEnum.Crop) ||
                (moduleId == NavigationToViewEnum.Borders) ||
                (moduleId == NavigationToViewEnum.PaperColor) ||
                (moduleId == NavigationToViewEnum.Filters) ||
                (moduleId == NavigationToViewEnum.Effects) ||
                (moduleId == NavigationToViewEnum.Textures) ||
                (moduleId == NavigationToViewEnum.SelectTool))
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.WorkspaceFilters);
            }
        }

        /// <summary>
        /// Смена воркспейса на воркспейс по умолчанию
        /// </summary>
        public void SetDefaultWorkspace(IImageDocument document)
        {
            lock (_syncObject)
            {
                var selectedLayer = document.CurrentLayer;

                if (selectedLayer == null)
                    return;

                // Only a layer workspace found in the workspaces list is passed to the manager as
                // the new default.
                var selectedWorkspace = _workspacesList?.GetWorkspace(selectedLayer.WorkspaceIdentifier);

                if (selectedWorkspace == null)
                    return;

                _workspacesManager.SetDefaultWorkspace(selectedLayer.WorkspaceIdentifier);
            }
        }
    }
}
