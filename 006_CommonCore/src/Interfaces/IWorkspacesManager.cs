/*
 * Saves, deletes and sets default workspaces, and loads user workspaces; SaveWorkspace returns a
 * string.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.Interfaces
{
	public interface IWorkspacesManager
	{
		string SaveWorkspace(string newWorkspaceName, IFiltersGroupDTO filtersGroup);
		void DeleteWorkspace(string workspaceId);
		void SetDefaultWorkspace(string workspaceId);
		void LoadUserWorkspaces();
	}
}
