/*
 * Lists resources and supported texture extensions, plus custom resources and their directory
 * path; resource lists come back as read-only collections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Core.DataModels;

namespace Common.Core.Storages.Files
{
	public interface IResourcesProvider
	{
		ReadOnlyCollection<ResourceInfo> GetResources();
		IEnumerable<string> GetSupportedTextureExtensions();

		ReadOnlyCollection<ResourceInfo> GetCustomResources();
		string GetCustomResourcesDirectoryPath();
	}
}
