/*
 * Keeps the workspace list, its default ID and file naming settings. Load takes a byte array
 * flagged as standard or not. Save stores a filter group under a name and returns a string, and
 * Delete reports success as a bool. A workspace, given by ID or by WorkspaceInfo, yields a filter
 * group for a layer type and a raw flag.
 */
using System.Collections.Generic;
using Common.Core.DataModels;

namespace Common.Core.Interfaces.Filters
{
	public interface IWorkspacesList
	{
		List<WorkspaceInfo> Workspaces { get; }
		string DefaultWorkspaceID { get; }
		string WorkspaceFileExt { get; }
		string WorkspaceImageFileSuffix { get; }
		string StandardWorkspacesImagesDirectory { get; }
		string WorkspaceImageFileExt { get; }
		bool Delete(string workspaceId);
		WorkspaceInfo FindWorkspace(IList<IFilterDTO> filters);
		string GetDefaultWorkspaceId();
		WorkspaceInfo GetWorkspace(string workspaceId);
		IFiltersGroupDTO GetWorkspaceFiltersGroup(string workspaceId, Infrastructure.Enums.LayerTypeEnum layerTypeEnum, bool isRaw);
		IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo workspace, Infrastructure.Enums.LayerTypeEnum layerTypeEnum, bool isRaw);
		void Load(byte[] bytes, bool isStandard = false);
		void LoadUserWorkspaces();
		void LoadWorkspaces();
		string Save(string workspaceName, IFiltersGroupDTO filtersGroup);
		void SetDefaultWorkspaceId(string workspaceId);
	}
}
