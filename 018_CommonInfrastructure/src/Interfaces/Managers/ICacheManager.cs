using System.Collections.Generic;

namespace Common.Infrastructure.Interfaces.Managers
{
    /// <summary>
    /// Keeps imported files and document resources in a cache folder.
    /// </summary>
    public interface ICacheManager
    {
        string DocumentPath { get; }

        string MainFileDocumentPath { get; }

        string ResourcesPath { get; }

        /// <summary>
        /// Call before adding files so the cache folder is ready.
        /// </summary>
        void Init();

        /// <summary>
        /// Add a file in the format of an image file to the cache.
        /// Attention: because the added file may end up beyond the cache size limit,
        /// we must avoid storing path to cached file anywhere outside the cache.
        /// </summary>
        /// <param name="pathToFile"> Original path to the file to be cached. </param>
        /// <param name="isForce"> If true, do not check the status of the ongoing copying operation for image file</param>
        /// <returns> Unique file name within cache folder. </returns>    
        string AddImageFileToCache(string pathToFile, bool isForce = false);

        /// <summary>
        /// Add an arbitrary file to the cache.
        /// Attention: because the added file may end up beyond the cache size limit,
        /// we must avoid storing path to cached file anywhere outside the cache.
        /// </summary>
        /// <param name="pathToFile"> Original path to the file to be cached. </param>
        /// <returns> Unique file name within cache folder. </returns>
        string AddFileToCache(string pathToFile);

        /// <summary>
        /// Checks by original path, not by cache name.
        /// </summary>
        bool IsExistInCache(string pathToFile);

        void Dispose();

        /// <summary>
        /// Keys map to cached paths; keep the key, not the path, as the summaries require.
        /// </summary>
        string GetPathFileByKey(string key);

        string GetKeyByResourceName(string resourceName);
        string GetOriginalNameToResourceByCacheName(string name);
        string GetNameByKey(string key);
        string GetSkyTextureNameByKey(string key);

        /// <summary>
        /// Returns false when the document could not be loaded.
        /// </summary>
        bool LoadDocumentFile(string fileName);

        /// <summary>
        /// Packs history, resources and state into one archive.
        /// </summary>
        void PackingDocument(string archiveName, string singleHistoryGuid, List<string> resources, string stateInfoFile);
        
        /// <summary>
        /// Returns whether the save worked; takes the same inputs as PackingDocument.
        /// </summary>
        bool SaveDocumentFile(string fileName, string singleHistoryGuid, List<string> resources, string stateInfoFile);

        /// <summary>
        /// Returns this manager so calls can be chained.
        /// </summary>
        ICacheManager RemoveTempFiles();

        /// <summary>
        /// Removes the whole cache folder and every path in it.
        /// </summary>
        void DeleteCacheFolder();

        /// <summary>
        /// Will add already copied resources to the cache manager
        /// </summary>
        void AddPreloadedResourcesToCache(Dictionary<string, string> preloadedResources);
    }
}
