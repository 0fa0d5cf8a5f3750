/*
 * Maps keys to the file names of resources kept in one directory and builds full paths inside that
 * directory. AddResource never changes the mapping list in place; it builds a new read-only list
 * and swaps it in. Path lookups fall back to the disk when a name or key is not listed, returning
 * a path only if that file exists.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Common.Core.Storages
{
    public class CachedResourcesCollection
    {
        #region Properties

        public string PathToResources { get; }

        #endregion

        #region Fields

        /// <summary>
        /// Starts empty and is replaced, not modified, by AddResource, so a list read earlier keeps
        /// the entries it had then.
        /// </summary>
        private ReadOnlyCollection<CacheInfo> _cachedResourcesNames;

        #endregion

        #region Constructors

        public CachedResourcesCollection(string pathToResources)
        {
            PathToResources = pathToResources;

            _cachedResourcesNames = 
                new ReadOnlyCollection<CacheInfo>(new List<CacheInfo>());
        }

        #endregion

        #region Methods

        public IReadOnlyCollection<CacheInfo> GetList()
        {
            return _cachedResourcesNames.ToExtendedReadOnly();
        }

        /// <summary>
        /// Null, empty or unknown keys all give an empty string; when keys repeat, the first entry
        /// wins.
        /// </summary>
        public string GetResourceNameByKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            var item = _cachedResourcesNames?.FirstOrDefault(x => x.Key == key);

            if (item == null)
                return string.Empty;
            else
                return item.ResourceName;
        }

        public string GetKeyByResourceName(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
                return string.Empty;

            var item = _cachedResourcesNames?.FirstOrDefault(x => x.ResourceName == resourceName);

            if (item == null)
                return string.Empty;
            else
                return item.Key;
        }

        /// <summary>
        /// A key is refused only when it already maps to a non-empty resource name. After
        /// AddResource("k", ""), a call to AddResource("k", "a.png") succeeds, but lookups by "k"
        /// still find the first entry. Resource names are not checked for duplicates.
        /// </summary>
        public bool AddResource(string key, string resourceName)
        {
            if (!string.IsNullOrEmpty(GetResourceNameByKey(key)))
                return false;

            var list = _cachedResourcesNames.ToList();
            list.Add(new CacheInfo(key, resourceName));

            _cachedResourcesNames = list.AsReadOnly();

            return true;
        }

        /// <summary>
        /// A listed name gives its path without checking the disk; an unlisted one gives a path
        /// only if that file exists, and otherwise an empty string.
        /// </summary>
        public string GetFullPathToResource(string resourceName)
        {
            string path = string.Empty;
            var item = _cachedResourcesNames?.FirstOrDefault(x => x.ResourceName == resourceName);

            if (item == null)
                path = TryGetFullPathForAbsentInCollectionFile(resourceName);
            else
                path = GetFullPath(item.ResourceName);

            return path;
        }

        public string GetFullPathToResourceByKey(string key)
        {
            string path = string.Empty;

            if (string.IsNullOrEmpty(key))
                return string.Empty;

            var item = _cachedResourcesNames?.FirstOrDefault(x => x.Key == key);

            // An unknown key is treated as a file name itself and looked up on disk.
            if (item == null)
                path = TryGetFullPathForAbsentInCollectionFile(key);
            else
                path = GetFullPathToResource(item.ResourceName);

            return path;
        }

        /// <summary>
        /// Only the file-name part is kept, so "icons/a.png" and "a.png" both resolve to a.png
        /// directly under PathToResources.
        /// </summary>
        public string GetFullPath(string resourceName)
        {
            return Path.Combine(PathToResources, Path.GetFileName(resourceName));
        }
                
        /// <summary>
        /// fileExtension is appended as given, so it needs its leading dot (".png" gives
        /// &lt;guid&gt;.png); the new path is not added to the list.
        /// </summary>
        public string CreateNewCachePath(string fileExtension)
        {
            return Path.Combine(PathToResources, $"{Guid.NewGuid().ToString()}{fileExtension}");
        }

        private string TryGetFullPathForAbsentInCollectionFile(string file)
        {
            string path = string.Empty;
            string fileName = Path.GetFileName(file);

            // Empty when the input has no file-name part, such as a path that ends in a separator.
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            path = GetFullPath(fileName);

            if (!File.Exists(path))
                return string.Empty;

            return path;
        }

        #endregion
    }
}
