/*
 * Base for resource providers that narrow the inherited file check. A file passes only if the base
 * check accepts it, its extension is in the subclass's GetSupportedTextureExtensions list, and its
 * full path does not contain __MACOSX.
 */
using Common.Core.Extensions;
using Common.Infrastructure.ApplicationEnvironment;
using Path = System.IO.Path;

namespace Common.Core.Storages.Files
{
    public abstract class FilteredResourcesProvider : ResourcesProvider
    {
        private const string IgnoreFolderName = "__MACOSX";

        protected FilteredResourcesProvider(IPathsProvider pathsProvider) : base(pathsProvider)
        {
        }

        protected override bool IsSupportedFile(FileInfo file)
        {
            return base.IsSupportedFile(file) && IsSupportedExtension(file) && IsFilePathSupported(file);
        }

        private bool IsFilePathSupported(FileInfo file)
        {
            // This is a plain substring match on the whole path. It drops any file under a
            // __MACOSX folder, and also any file whose own name contains that text.
            return !file.FullName.Contains(IgnoreFolderName);
        }

        private bool IsSupportedExtension(FileInfo file)
        {
            return GetSupportedTextureExtensions().Contains(file.GetExtension());
        }
    }
}
