/*
 * Lists sky texture files for sky replacement: bundled ones from SkyTextures under the profiles
 * folder, and user ones from Skies\Custom under the data folder. Unlike the augmented-sky
 * provider, it also accepts .tif and .tiff. The base folder walk calls the IsSupportedFile
 * override, which requires the file to exist and its extension to be in the list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Extensions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    public class SkyReplacementResourcesProvider : ResourcesProvider
    {
        public SkyReplacementResourcesProvider(IPathsProvider pathsProvider)
            : base(pathsProvider)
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

        public override string GetCustomResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetDataFolderPath(), @"Skies\Custom");
        }

        protected override string GetResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetProfilesFolderPath(), @"SkyTextures");
        }

        protected override bool IsSupportedFile(FileInfo file)
        {
            return base.IsSupportedFile(file) && IsSupportedExtension(file);
        }

        /// <summary>
        /// The extension list is rebuilt from the iterator on every call, which happens once per
        /// file checked. Contains compares with case-sensitive default equality.
        /// </summary>
        private bool IsSupportedExtension(FileInfo file)
        {
            return GetSupportedTextureExtensions().Contains(file.GetExtension());
        }
    }
}
