/*
 * Supplies the LUT files shipped in Data\LutFiles under the executing folder. The base
 * IsSupportedFile is not overridden, so every existing file found there becomes a resource, and
 * the empty extension list filters nothing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    public class LutResourcesProvider : ResourcesProvider
    {
        public LutResourcesProvider(IPathsProvider pathsProvider) 
            : base(pathsProvider)
        {
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            return Enumerable.Empty<string>();
        }

        public override string GetCustomResourcesDirectoryPath()
        {
            // There is no custom LUT folder: the empty path makes GetCustomResources yield an
            // empty list.
            return string.Empty;
        }

        protected override string GetResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetExecutingFolderPath(), "Data\\LutFiles\\");
        }
    }
}
