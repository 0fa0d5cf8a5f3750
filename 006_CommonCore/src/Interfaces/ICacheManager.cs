/*
 * Manages a document's cache folder. It adds image files, brackets, masks and IMiplImage objects
 * to the cache or resources, and resolves cached paths by key or file name. It also loads, saves
 * and packs the document file. AddPreviewToFiltersPreviewCollection takes the same parameters as
 * FiltersPreviewCollection.AddImageExpanded.
 */
using System;
using System.Collections.Generic;
using MiplWrapper;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.Images.Base;

namespace Common.Core.Interfaces
{

	public interface ICacheManager
	{
		#region Properties
		IReadOnlyCollection<CacheInfo> CachedCollectionList { get; }
		string DocumentPath { get; }
		string MainFileDocumentPath { get; }
		string ResourcesPath { get; }
		#endregion

		#region Methods
		void Init();
		string AddBracketToCache(string pathToFile);
		void AddToTemporaryCollection(string cachedFileName);
		void AddToTemporaryCollection(List<string> cachedFilesNames);
		string AddImageFileToCache(string pathToFile,bool forceAdd=false);
		void AddLoadingCacheName(string sKey, string sValue);
		string GetMaskCachedFile(Guid maskState);
		string AddMaskToResources(Guid maskState, List<byte> data);
		string AddMiplImageToCache(IMiplImage image);
		string AddPreviewToFiltersPreviewCollection(uint idFilter, string cachePath, string pathToFile, IPreviewImage texturePreview);
		void CleanCacheBeforeSave();
		/// <summary>
		/// A plain method here, because the interface does not extend IDisposable, so a using block
		/// cannot call it.
		/// </summary>
		void Dispose();
		string GetCachedPathByFileName(string pathToFile);
		List<byte> GetCompressData(string pathToFile, CancellationToken cancellationToken);
		string GetPathFileByKey(string key);
		string GetResourceNameByKey(string key);
		string GetFullPathToResource(string resourceName);
		List<byte> GetMaskFromResources(Guid fileName, CancellationToken cancellationToken);
		string GetNameHistoryStepFile(string nameHistoryStep);
		bool LoadDocumentFile(string fileName);
		void PackingDocument(string archiveName, string singleHistoryGuid = "");
		bool SaveDocumentFile(string fileName, string singleHistoryGuid = "");
		string SerializeCacheName(string cacheFileName);
		string AddInitialImageFileToCache(string pathToFile);
		/// <summary>
		/// Returns an ICacheManager, so calls can be chained.
		/// </summary>
		ICacheManager RemoveTempFiles();
		void FillCache(IEnumerable<string> files);
		#endregion
	}
}
