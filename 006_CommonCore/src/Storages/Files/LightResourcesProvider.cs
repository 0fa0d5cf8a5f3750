/*
 * Locates light textures. Built-in ones come from the folder reported by
 * GetDefaultLightTexturesFolderPath, and custom ones sit in a LightTextures folder under the data
 * folder. Both preview folder paths are empty strings.
 */
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Derives from FilteredResourcesProvider, so only files with the extensions listed here count
    /// as light textures.
    /// </summary>
    public class LightResourcesProvider : FilteredResourcesProvider
    {
        private const string FolderName = "LightTextures";
        /// <summary>
        /// GetSupportedTextureExtensions returns this array itself, so every caller shares this one
        /// instance.
        /// </summary>
        private readonly string[] _supportedExtensions = { ".jpg", ".jpeg", ".png", ".tif", ".tiff" };
        /// <summary>
        /// Every path lookup in this class goes through this field, not through the inherited
        /// PathsProvider.
        /// </summary>
        private readonly IPathsProvider _pathsProvider;

        public LightResourcesProvider(IPathsProvider pathsProvider) : base(pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            return _supportedExtensions;
        }

        public override string GetDefaultPreviewFolderPath()
        {
            return string.Empty;
        }

        public override string GetDefaultSelectedPreviewFolderPath()
        {
            return string.Empty;
        }

        public override string GetCustomResourcesDirectoryPath()
        {
            return Path.Combine(_pathsProvider.GetDataFolderPath(), FolderName);
        }

        protected override string GetResourcesDirectoryPath()
        {
            return _pathsProvider.GetDefaultLightTexturesFolderPath();
        }
    }
}
