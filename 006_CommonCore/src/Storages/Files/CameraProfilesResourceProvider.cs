/*
 * Locates camera profile resources. Built-in profiles live under Data\CameraProfiles beside the
 * executing folder, and custom ones live in a CameraProfiles folder under the data folder. Both
 * preview folder paths are empty strings, and the list of supported texture extensions is empty.
 */
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    public class CameraProfilesResourceProvider : ResourcesProvider
    {
        private const string FolderName = "CameraProfiles";
        private readonly IPathsProvider _pathsProvider;

        public CameraProfilesResourceProvider(IPathsProvider pathsProvider) : base(pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        public override string GetCustomResourcesDirectoryPath()
        {
            return Path.Combine(_pathsProvider.GetDataFolderPath(), FolderName);
        }

        public override string GetDefaultPreviewFolderPath()
        {
            return string.Empty;
        }

        public override string GetDefaultSelectedPreviewFolderPath()
        {
            return string.Empty;
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            return Enumerable.Empty<string>();
        }

        protected override string GetResourcesDirectoryPath()
        {
            // Goes through the inherited PathsProvider, unlike the custom path above, which uses
            // this class's own field.
            return Path.Combine(PathsProvider.GetExecutingFolderPath(), @"Data\CameraProfiles\");
        }
    }
}
