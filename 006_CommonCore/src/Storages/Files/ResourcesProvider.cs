/*
 * Base for the providers that turn a folder of files into a read-only list of ResourceInfo.
 * GetResources and GetCustomResources each ask a subclass for a folder path. The protected
 * GetResources turns a missing folder or empty path into an empty list; otherwise it walks the
 * folder and keeps the files that pass IsSupportedFile. Subclasses supply the paths and the
 * extension list, and usually narrow IsSupportedFile.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Extensions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    public abstract class ResourcesProvider : IResourcesProvider
    {
        protected IPathsProvider PathsProvider { get; }

        protected ResourcesProvider(IPathsProvider pathsProvider)
        {
            PathsProvider = pathsProvider;
        }

        public ReadOnlyCollection<ResourceInfo> GetResources()
        {
            return GetResources(GetResourcesDirectoryPath());
        }

        public ReadOnlyCollection<ResourceInfo> GetCustomResources()
        {
            return GetResources(GetCustomResourcesDirectoryPath());
        }

        public abstract string GetCustomResourcesDirectoryPath();

        /// <summary>
        /// Folders of the preview images of the resources; none unless a provider names them.
        /// </summary>
        public virtual string GetDefaultPreviewFolderPath()
        {
            return string.Empty;
        }

        /// <summary>
        /// Counterpart of GetDefaultPreviewFolderPath for the selected-state preview; it is empty
        /// unless a subclass overrides it.
        /// </summary>
        public virtual string GetDefaultSelectedPreviewFolderPath()
        {
            return string.Empty;
        }

        public abstract IEnumerable<string> GetSupportedTextureExtensions();

        /// <summary>
        /// A folder that does not exist, or an empty path, yields an empty read-only list rather
        /// than an error.
        /// </summary>
        protected virtual ReadOnlyCollection<ResourceInfo> GetResources(string skyTexturesFolderPath)
        {
            if (string.IsNullOrEmpty(skyTexturesFolderPath))
            {
                return new List<ResourceInfo>().AsReadOnly();
            }

            var directory = new DirectoryInfo(skyTexturesFolderPath);
            var resources = new List<ResourceInfo>();
            if (directory.Exists)
            {
                resources.AddRange(GetResourcesFromFolder(directory));
            }

            return resources.AsReadOnly();
        }

        protected List<ResourceInfo> GetResourcesFromFolder(DirectoryInfo texturesDirectory)
        {
            var result = new List<ResourceInfo>();
            // Files are filtered through the virtual IsSupportedFile before any ResourceInfo is
            // built, so subclass extension rules apply here.
            foreach (var file in texturesDirectory.GetAllFiles().Where(IsSupportedFile))
            {
                // Each resource records the file's full path and the name of its parent folder; a
                // file with no parent directory gets a null folder name.
                result.Add(new ResourceInfo(file.FullName, file.Directory?.Name));
            }

            return result;
        }

        protected abstract string GetResourcesDirectoryPath();

        /// <summary>
        /// The default rule only requires an existing file, and subclasses call it first before
        /// adding their own checks.
        /// </summary>
        protected virtual bool IsSupportedFile(FileInfo file)
        {
            return file != null && file.Exists;
        }
    }
}
