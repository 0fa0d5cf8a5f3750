/*
 * Meets the workspaces-manager contract without storage or UI: saving returns an empty string as
 * the id, and the other calls do nothing.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Managers
{
    public class WorkspacesManagerDummy : IWorkspacesManager
    {
        public string SaveWorkspace(string newWorkspaceName, IFiltersGroupDTO filtersGroup)
        {
            return string.Empty;
        }

        public void DeleteWorkspace(string workspaceId)
        {
        }

        public void SetDefaultWorkspace(string workspaceId)
        {
        }

        public void LoadUserWorkspaces()
        {
        }
    }
}
