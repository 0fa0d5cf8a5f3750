/*
 * Locates overlay textures. Built-in ones sit in OverlayTextures under the profiles folder, and
 * custom ones sit in Textures\Custom under the data folder. The accepted extensions come from
 * ImageFileTypes.GetAllPossibleImagesExtensions, and FilteredResourcesProvider filters files
 * against them. Both preview folder paths are empty strings.
 */
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    public class OverlayResourcesProvider : FilteredResourcesProvider
    {
        public OverlayResourcesProvider(IPathsProvider pathsProvider) : base(pathsProvider)
        {
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            return ImageFileTypes.GetAllPossibleImagesExtensions();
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
            return Path.Combine(PathsProvider.GetDataFolderPath(), @"Textures\Custom");
        }

        protected override string GetResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetProfilesFolderPath(), "OverlayTextures");
        }
    }
}
