/*
 * Locates color transfer textures. Preinstalled ones sit in a ColorTransfer folder under the
 * profiles folder, and custom ones sit in ColorTransfer\Custom under the data folder. Through
 * FilteredResourcesProvider, a file counts only if its extension is one of the JPEG, PNG or TIFF
 * forms listed here. Both preview folder paths are empty strings.
 */
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    public class ColorTransferResourcesProvider : FilteredResourcesProvider
    {
        public ColorTransferResourcesProvider(IPathsProvider pathsProvider) : base(pathsProvider)
        {
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            yield return ".jpeg";
            yield return ".jpg";
            yield return ".png";
            yield return ".tif";
            yield return ".tiff";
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
            return Path.Combine(PathsProvider.GetDataFolderPath(), @"ColorTransfer\Custom");
        }

        protected override string GetResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetProfilesFolderPath(), "ColorTransfer");
        }

        /// <summary>
        /// Public wrapper that exposes the protected preinstalled folder path to callers outside
        /// the class hierarchy.
        /// </summary>
        public string GetPreinstallResourcesDirectoryPath()
        {
            return GetResourcesDirectoryPath();
        }
    }
}
