/*
 * Lists the texture files for augmented-sky objects: bundled ones from SkySFX under the profiles
 * folder, and user-added ones from Sky Objects\Custom under the data folder. The base
 * ResourcesProvider walks each folder and calls the IsSupportedFile override here. That override
 * adds an extension check to the base existence check, so only .jpeg, .jpg and .png files become
 * resources.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Extensions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    public class AugmentedSkyResourcesProvider : ResourcesProvider
    {
        public AugmentedSkyResourcesProvider(IPathsProvider pathsProvider)
            : base(pathsProvider)
        {
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            yield return ".jpeg";
            yield return ".jpg";
            yield return ".png";
        }

        public override string GetCustomResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetDataFolderPath(), @"Sky Objects\Custom");
        }

        protected override string GetResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetProfilesFolderPath(), @"SkySFX");
        }

        protected override bool IsSupportedFile(FileInfo file)
        {
            return base.IsSupportedFile(file) && IsSupportedExtension(file);
        }

        private bool IsSupportedExtension(FileInfo file)
        {
            // Contains uses default case-sensitive string equality, so a file matches only when
            // GetExtension returns exactly one of the listed strings.
            return GetSupportedTextureExtensions().Contains(file.GetExtension());
        }
    }
}
