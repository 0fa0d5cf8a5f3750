/*
 * Supplies signature resources from the default and custom signature folders, accepting five image
 * extensions and giving no preview folder paths.
 */
using System.Collections.Generic;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    public class SignatureResourcesProvider : FilteredResourcesProvider
    {
        public SignatureResourcesProvider(IPathsProvider pathsProvider) : base(pathsProvider)
        {
        }

        /// <summary>
        /// Extensions are lower-case with a leading dot, and both spellings of JPEG and TIFF are
        /// listed.
        /// </summary>
        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            yield return ".png";
            yield return ".jpeg";
            yield return ".jpg";
            yield return ".tif";
            yield return ".tiff";
        }

        /// <summary>
        /// Returns an empty string instead of a folder path, as does the selected-preview getter
        /// below.
        /// </summary>
        public override string GetDefaultPreviewFolderPath()
        {
            return string.Empty;
        }

        public override string GetDefaultSelectedPreviewFolderPath()
        {
            return string.Empty;
        }
        
        /// <summary>
        /// The custom and default directories both come from the injected paths provider, each
        /// through its own signature-specific getter.
        /// </summary>
        public override string GetCustomResourcesDirectoryPath()
        {
            return PathsProvider.GetCustomSignaturesFolderPath();
        }

        protected override string GetResourcesDirectoryPath()
        {
            return PathsProvider.GetDefaultSignaturesFolderPath();
        }
    }
}
