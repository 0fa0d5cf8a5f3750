using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Storages;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Document;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.FileSystem;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;

namespace Common.Core.Managers
{
	/// <summary>
	/// Менеджер кэша.
	/// </summary>
	/// <remarks>Последовательность создания имен:</remarks>
	/// <remarks>накладываемый файл - id</remarks>
	/// <remarks>применение фильтра - idFilter_id</remarks>
	/// <remarks>превью фильтра - id_превью(+idPart).</remarks>
	public partial class CacheManager : IDisposable, ICacheManager
	{
		private readonly FiltersPreviewCollection _filtersPreviewCollection;

		// Директории для создания - полное имя
		protected readonly IPathsProvider PathsProvider;

		// Директории файлов
		public const string ContentDirectory = "Contents"; // Папка, которая хранит документ и историю

		public const string HistoryDirectory = "History"; // Папка, которая хранит историю

		// Основной файл документа
		public const string MainFileDocumentName = "Info.plist";

		// личные расширения для мипла
		public const string LockExt = ".data";

		public const string MaskdataExt = ".miplcompressedmaskdata";
		public const string ImagedataExt = ".miplcompressedimagedata";

		private IFileSystemApi _fileSystemApi;

		/// <summary>
		/// Пути временных файлов
		/// </summary>
		private HashSet<string> _temporaryCollection;

		/// <summary>
		/// Файл над которым ведется работа: lock файл
		/// </summary>
		private FileStream _lockFileStream;

		/// <inheritdoc />
		public CacheManager(IPathsProvider pathsProvider, FiltersPreviewCollection previewCollection, IFileSystemApi fileSystemApi)
		{
			_filtersPreviewCollection = previewCollection;
			_fileSystemApi = fileSystemApi;
			// Only the paths provider is checked for null; the preview collection and file-system
			// API are used unchecked later, and Init below dereferences the preview collection at
			// once.
			PathsProvider = pathsProvider.OrThrowIfNull(nameof(pathsProvider));
			// Init runs from the constructor and calls virtual members (CheckApplicationCache,
			// InitCacheDocumentDirectories), so a subclass override runs before its own
			// constructor body.
			Init();
		}

		/// <summary>
		/// Хранилище ресурсов
		/// </summary>
		protected CachedResourcesCollection ResourcesCollection { get; private set; }
		
		/// <summary>
		/// Имя документа
		/// </summary>
		protected string DocumentName { get; set; }

		/// <summary>
		/// Расположения файла блокировки
		/// </summary>
		protected string LockFilePath { get; set; }

		/// <summary>
		/// Путь к папке хранения истории
		/// </summary>
		protected string HistoryPath { get; set; }

		/// <summary>
		/// Путь к папке контента
		/// </summary>
		protected string ContentPath { get; set; }

		/// <summary>
		/// Путь к папке ресурсов
		/// </summary>
		public string ResourcesPath { get; protected set; }

		/// <summary>
		/// Путь к файлу основных данных документа
		/// </summary>
		public string MainFileDocumentPath { get; protected set; }

		/// <summary>
		/// Путь к кэшу документа
		/// </summary>
		public string DocumentPath { get; protected set; }

		/// <summary>
		/// Коллекция кэшируемых объектов
		/// </summary>
		public IReadOnlyCollection<CacheInfo> CachedCollectionList => ResourcesCollection.GetList();

		/// <summary>
		/// Возвращает полный путь до файла истории по его имени.
		/// </summary>
		public string GetNameHistoryStepFile(string nameHistoryStep)
		{
			// Собираем имя
			var historyFile = nameHistoryStep + PathsProvider.HistoryStepExtension;

			// Base the location of the step file
			return Path.Combine(HistoryPath, historyFile);
		}

		/// <summary>
		/// Возвращает сжатые данные.
		/// </summary>
		public List<byte> GetCompressData(string pathToFile, CancellationToken cancellationToken)
		{
			// Stays null for any path whose name does not contain the image-data extension, so
			// callers must expect null rather than an empty list.
			List<byte> compressData = null;

			// если в имени есть ImagedataExt (в расширении), то читаем в память целиком, чтобы удалить после возможного обновления маски
			if (pathToFile.Contains(ImagedataExt))
			{
				// Cancellation is checked once before the read; a read already in progress is not
				// interrupted.
				cancellationToken.ThrowIfCancellationRequested();

				// Получаем сжатые данные
				compressData = LoadDocumentHelper.ReadFile(pathToFile);
			}

			return compressData;
		}

		/// <summary>
		///Добавляет имя для последующей загрузки.
		/// </summary>
		public void AddLoadingCacheName(string sKey, string sValue)
		{
			AddCacheToResourcesCollection(sKey, sValue);
		}

		/// <summary>
		/// Добавляет имя превью в документ и хеш.
		/// </summary>
		/// <returns> Путь до превью.</returns>
		public string AddPreviewToFiltersPreviewCollection(uint idFilter, string cachePath, string pathToFile, IPreviewImage texturePreview)
		{
			return _filtersPreviewCollection.AddImageExpanded(idFilter, cachePath, pathToFile, texturePreview);
		}

		/// <summary>
		/// Возвращает полный путь к маске по заданному состоянию.
		/// </summary>
		public string GetMaskCachedFile(Guid maskState)
		{
			return ResourcesCollection.GetFullPath(maskState + MaskdataExt);
		}

		/// <summary>
		/// Добавляет маску в кэш.
		/// </summary>
		public string AddMaskToResources(Guid maskState, List<byte> data)
		{
			var result = string.Empty;
			// An empty Guid or null data returns an empty string and writes nothing.
			if (maskState != Guid.Empty && data != null)
			{
				result = GetMaskCachedFile(maskState);

				// Masks are keyed by state Guid, so an existing file for the same state is taken
				// as identical content and not rewritten.
				if (!_fileSystemApi.Exists(result))
				{
					SaveDocumentHelper.WriteFile(result, data);
				}
			}

			return result;
		}

		/// <summary>
		/// Загружает строку из кэша.
		/// </summary>
		public string SerializeCacheName(string cacheFileName)
		{
			// Only the file name part is looked up, so any directory given in the argument is
			// ignored.
			return ResourcesCollection.GetKeyByResourceName(Path.GetFileName(cacheFileName));
		}

		/// <summary>
		/// Получает путь к файлу в кэше.
		/// </summary>
		public string GetCachedPathByFileName(string pathToFile)
		{
			return ResourcesCollection.GetResourceNameByKey(pathToFile);
		}

		/// <summary>
		/// Добавляет изображение в кэш.
		/// </summary>
		public string AddImageFileToCache(string pathToFile, bool forceAdd = false)
		{
			var curCachedImageFilePath = string.Empty;

			// A missing or empty source path returns an empty string and nothing is copied.
			if (!string.IsNullOrEmpty(pathToFile) && _fileSystemApi.Exists(pathToFile))
			{
				// Проверяем, есть ли данный файл в кэше. Если нет - создаём.
				curCachedImageFilePath = ResourcesCollection.GetFullPathToResourceByKey(pathToFile);

				// A new copy is made when the key is unknown, when forced, or when the cached file
				// was deleted from disk; a forced add leaves the previous cached copy in place
				// under its own key.
				if (string.IsNullOrEmpty(curCachedImageFilePath) || forceAdd || !_fileSystemApi.Exists(curCachedImageFilePath))
				{
					// Создаём путь до файла
					curCachedImageFilePath = ResourcesCollection.CreateNewCachePath(Path.GetExtension(pathToFile));
					// Here the new cache path itself is used as the key, not the source path, so a
					// later lookup by the source path will not find this copy.
					AddCacheToResourcesCollection(curCachedImageFilePath, Path.GetFileName(curCachedImageFilePath));
					_fileSystemApi.Copy(pathToFile, curCachedImageFilePath);

					// Снимем атрибут Read-Only с файла
					_fileSystemApi.SetAttributes(curCachedImageFilePath, FileAttributes.Normal);
				}
			}

			return curCachedImageFilePath;
		}

		/// <summary>
		/// Добавляет в кеш начальный файл изображения.
		/// </summary>
		public virtual string AddInitialImageFileToCache(string pathToFile)
		{
			return AddImageFileToCache(pathToFile);
		}

		public string AddBracketToCache(string pathToFile)
		{
			var curCachedBracketFilePath = string.Empty;

			if (_fileSystemApi.Exists(pathToFile))
			{
				// Unlike AddImageFileToCache, this returns a resource name, not a full path, and
				// does not check that the cached file still exists.
				curCachedBracketFilePath = ResourcesCollection.GetResourceNameByKey(pathToFile);
				if (string.IsNullOrEmpty(curCachedBracketFilePath))
				{
					// Создаём путь до файла
					curCachedBracketFilePath = ResourcesCollection.CreateNewCachePath(Path.GetExtension(pathToFile));
					// The source path is the key here, so adding the same file again returns the
					// existing resource name.
					AddCacheToResourcesCollection(pathToFile, Path.GetFileName(curCachedBracketFilePath));
					_fileSystemApi.Copy(pathToFile, curCachedBracketFilePath);

					// Снимем атрибут Read-Only с файла
					_fileSystemApi.SetAttributes(curCachedBracketFilePath, FileAttributes.Normal);
					// Both branches return a bare file name; a missing source file gives an empty
					// string.
					curCachedBracketFilePath = Path.GetFileName(curCachedBracketFilePath);
				}
			}
					
			return curCachedBracketFilePath;
		}

		/// <summary>
		/// Добавляет изображение mipl в кэш.
		/// </summary>
		public string AddMiplImageToCache(IMiplImage image)
		{
			var compressData = image.GetCompressedData();
			var pathToFile = string.Empty;
			// A null compressed result returns an empty string and registers nothing.
			if (compressData != null)
			{
				pathToFile = ResourcesCollection.CreateNewCachePath(ImagedataExt);
				AddCacheToResourcesCollection(pathToFile, Path.GetFileName(pathToFile));
				SaveDocumentHelper.WriteFile(pathToFile, compressData);
			}

			return pathToFile;
		}

		/// <summary>
		/// Метод очистки.
		/// </summary>
		public virtual void Dispose()
		{
			// Dispose closes the lock stream first, then sweeps the cache folder, which lets this
			// document's own folder be removed along with abandoned ones.
			CleanCacheDirectory();
		}

		/// <summary>
		/// Добавляет файл во временную коллекцию.
		/// </summary>
		/// <param name="cachedFileName">файл в кэше.</param>
		public void AddToTemporaryCollection(string cachedFileName)
		{
			if (!string.IsNullOrEmpty(cachedFileName))
			{
				_temporaryCollection.Add(cachedFileName);
			}
		}

		/// <summary>
		/// Добавляет файл во временную коллекцию.
		/// </summary>
		/// <param name="cachedFilesNames">список файлов в кэше.</param>
		public void AddToTemporaryCollection(List<string> cachedFilesNames)
		{
			// A null list is ignored; empty names are skipped per item.
			cachedFilesNames?.ForEach(fileName => AddToTemporaryCollection(fileName));
		}

		/// <summary>
		/// Возвращает полный путь
		/// до файла в директории по его ключу.
		/// </summary>
		public string GetPathFileByKey(string key)
		{
			return ResourcesCollection.GetFullPathToResourceByKey(key);
		}

		/// <summary>
		/// Возвращает имя ресурса по ключу.
		/// </summary>
		public string GetResourceNameByKey(string key)
		{
			return ResourcesCollection.GetResourceNameByKey(key);
		}

		/// <summary>
		/// Получает полный путь к ресурсу.
		/// </summary>
		public string GetFullPathToResource(string resourceName)
		{
			return ResourcesCollection.GetFullPathToResource(resourceName);
		}

		/// <summary>
		/// Возвращает данные маски по состоянию.
		/// </summary>
		public List<byte> GetMaskFromResources(Guid fileName, CancellationToken cancellationToken)
		{
			var path = GetMaskCachedFile(fileName);
			cancellationToken.ThrowIfCancellationRequested();
			return LoadDocumentHelper.ReadFile(path);
		}

		/// <summary>
		/// Загружает документ из архива.
		/// </summary>
		public virtual bool LoadDocumentFile(string fileName)
		{
			return LoadDocumentFile(fileName, DocumentPath, true);
		}
		
		/// <summary>
		/// Сохранить документ.
		/// </summary>
		/// <param name="fileName">полный путь к названию документа.</param>
		/// <param name="singleHistoryGuid">добавить только шаг истории</param>
		/// <returns>Успешно выполнено или нет.</returns>
		public bool SaveDocumentFile(string fileName, string singleHistoryGuid = "")
		{
			// Просто удаляем, если файл существует
			try
			{
				if (_fileSystemApi.Exists(fileName))
				{
					// The old archive is deleted before packing, so a failure during packing
					// leaves no file at the target path.
					_fileSystemApi.Delete(fileName);
				}

				PackingDocument(fileName, singleHistoryGuid);
			}
			catch (Exception ex)
			{
				// Any exception is logged and reported as false instead of propagating.
				Log.Warning(ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Packing document to archive.
		/// </summary>
		/// <param name="archiveName">полный путь к файлу</param>
		public void PackingDocument(string archiveName, string singleHistoryGuid = "")
		{
			// FileMode.Create overwrites, so the delete in SaveDocumentFile is not what makes this
			// succeed.
			using (var fileStream = new FileStream(archiveName, FileMode.Create))
			{
				using (var archive = new System.IO.Compression.ZipArchive(fileStream, System.IO.Compression.ZipArchiveMode.Create))
				{
					// Добавляем основной файл документа
					string darkroomMainFile = string.Empty;
					// Entry names use the zip separator "/", e.g. "Contents/History/" for the history
					// folder, so the archive unpacks the same way on every system.
					darkroomMainFile += ContentDirectory + "/";
					archive.CreateEntry(darkroomMainFile);
					archive.CreateEntryFromFile(MainFileDocumentPath, darkroomMainFile + MainFileDocumentName);

					// Добавляем историю изменений
					darkroomMainFile += HistoryDirectory + "/";
					archive.CreateEntry(darkroomMainFile);
					// Only top-level files with the history step extension are packed; subfolders
					// are not searched.
					var historyFiles = Directory.GetFiles(HistoryPath, "*" + PathsProvider.HistoryStepExtension);

					IEnumerable<string> historyFileForSave;

					if (!string.IsNullOrEmpty(singleHistoryGuid))
					{
						// When a single step Guid is given, only the file whose name equals that
						// Guid is packed; if none matches, the history folder entry is still
						// written empty.
						historyFileForSave = historyFiles.Where(file => Path.GetFileNameWithoutExtension(file) == singleHistoryGuid);
					}
					else
					{
						historyFileForSave = historyFiles;
					}

					foreach (var historyFile in historyFileForSave)
					{
						archive.CreateEntryFromFile(historyFile, darkroomMainFile + Path.GetFileName(historyFile));
					}

					darkroomMainFile = darkroomMainFile + PathsProvider.ResourcesDirectoryName + "/";

					archive.CreateEntry(darkroomMainFile);

					// Не копируем неиспользуемые файлы
					foreach (var fileName in _temporaryCollection)
					{
						if (_fileSystemApi.Exists(fileName))
						{
							archive.CreateEntryFromFile(fileName, darkroomMainFile + Path.GetFileName(fileName));
						}
					}
				}
			}
		}

		/// <summary>
		/// Чистим кэш перед сохранением документа
		/// </summary>
		public void CleanCacheBeforeSave()
		{
			// Чистим кэш на запись
			RemoveAllFilesFromDirectory(ContentPath);
			// The set is cleared after the content folder is emptied, so the next save starts with
			// no registered resources.
			_temporaryCollection.Clear();
		}

		/// <summary>
		/// Метод инициализации.
		/// </summary>
		public void Init()
		{
			// The set is created before anything else so later calls never hit null, even if the
			// directory steps below throw.
			_temporaryCollection = new HashSet<string>();
			// Abandoned caches are swept before this document's folder is created, so the new
			// folder is never a candidate for the sweep.
			CheckApplicationCache();
			InitCacheDocumentDirectories();

			// Инициализация ресурсов
			ResourcesCollection = new CachedResourcesCollection(ResourcesPath);

			// Устанавливаем путь к превью
			_filtersPreviewCollection.SetPathToCollection(DocumentPath);

			// The lock file is created only if absent, because CreateLockFile uses CreateNew and
			// would throw on an existing file.
			if (!_fileSystemApi.Exists(LockFilePath))
			{
				CreateLockFile();
			}
		}

		public virtual ICacheManager RemoveTempFiles()
		{
			return this;
		}

		/// <summary>
		/// Заполняет кэш.
		/// </summary>
		public void FillCache(IEnumerable<string> files)
		{
		    // A null sequence is treated as empty.
		    foreach (string file in files.OrEmptyIfNull())
		    {
			    var name = Path.GetFileName(file);
			    AddLoadingCacheName(file, name);
		    }
		}

		protected virtual void InitCacheDocumentDirectories()
		{
			// A fresh Guid per instance keeps each document's cache folder distinct.
			DocumentName = Guid.NewGuid().ToString();

			DocumentPath = Path.Combine(PathsProvider.GetCacheFolderPath(), DocumentName);

			// Создаем все пути нужных файлов и директорий
			LockFilePath = Path.Combine(DocumentPath, DocumentName + LockExt);
			ContentPath = Path.Combine(DocumentPath, ContentDirectory);
			MainFileDocumentPath = Path.Combine(ContentPath, MainFileDocumentName);
			HistoryPath = Path.Combine(ContentPath, HistoryDirectory);
			// Resources live inside the History folder, so creating this one path also creates the
			// document, content and history folders.
			ResourcesPath = Path.Combine(HistoryPath, PathsProvider.ResourcesDirectoryName);
			_fileSystemApi.CreateDirectory(ResourcesPath);
		}

		protected virtual bool LoadDocumentFile(string fileName, string destinationDirectory, bool lockStream)
		{
			// The lock stream is closed first so the folder, including the lock file, can be
			// deleted and replaced.
			DeleteUnLockFile();

			try
			{
				if (lockStream &&
					Directory.Exists(destinationDirectory))
				{
					// DocumentPath is deleted while the check is on destinationDirectory; with the
					// public overload both are the same path.
					Directory.Delete(DocumentPath, true);
				}

				// ExtractToDirectory throws on an existing file, so the old cache folder must be
				// gone before extraction.
				System.IO.Compression.ZipFile.ExtractToDirectory(fileName, destinationDirectory);

				// Создаем файл блокировки документа на чтение
				if (lockStream)
				{
					// Relocks after extraction; the lock file name is derived from DocumentName,
					// so a lock file left inside the archive would make CreateNew throw and
					// loading return false.
					CreateLockFile();
				}
			}
			catch (Exception)
			{
				// Any failure, including a bad archive or a locked folder, is reported as false
				// without logging.
				return false;
			}

			return true;
		}

		/// <summary>
		/// Добавляет файл в кэш.
		/// </summary>
		/// <param name="sKey">Полный путь к файлу</param>
		/// <param name="resourceName">имя файла в кэше.</param>
		protected void AddCacheToResourcesCollection(string sKey, string resourceName)
		{
			ResourcesCollection.AddResource(sKey, resourceName);
		}
		
		private void CreateLockFile()
		{
			// FileShare.None keeps the file open exclusively, which is how other instances tell a
			// live cache folder from an abandoned one.
			_lockFileStream = _fileSystemApi.CreateFileStream(LockFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
		}

		private void DeleteUnLockFile()
		{
			// Закрываем поток, оставляя файл блокировки документа на чтение
			if (_lockFileStream != null)
			{
				// Closing releases the handle but leaves the file on disk.
				_lockFileStream.Close();
				_lockFileStream = null;
			}
		}

		/// <summary>
		/// Проверяет кэш приложения на наличие ненужных файлов.
		/// </summary>
		protected virtual void CheckApplicationCache()
		{
			// Проверяем директорию приложения для кэша
			if (Directory.Exists(PathsProvider.GetCacheFolderPath()))
			{
				// Every temp folder is tried; a folder whose lock file is held by another process
				// fails to delete and is skipped.
				PathsProvider.GetTempDirectories().ToList().ForEach(TryRemoveDocumentDirectory);
			}
		}

		private void TryRemoveDocumentDirectory(string documentDirectory)
		{
			// Если lock файл не заблокирован, то возможно это директория брошенного документа. Снимаем атрибуты файлов и удаляем файлы и саму директорию.
			string lockFile = Path.Combine(documentDirectory, Path.GetFileName(documentDirectory) + LockExt);
			try
			{
				if (_fileSystemApi.Exists(lockFile))
				{
					// Deleting the lock first is the liveness test: if another process holds it
					// open, this throws and the whole folder is left alone.
					_fileSystemApi.Delete(lockFile);
				}

				//Перебираем все файлы
				foreach (var file in Directory.GetFiles(documentDirectory, "*", SearchOption.AllDirectories))
				{
					// Read-only attributes are cleared first because deleting a read-only file
					// fails.
					_fileSystemApi.SetAttributes(file, FileAttributes.Normal);
					_fileSystemApi.Delete(file);
				}

				// Перебор директорий и удаление - не нужно. Мы удаляем корневую директорию документов, а значит всё внутри также удалится.
				Directory.Delete(documentDirectory, true);
			}
			catch
			{
				// ignored
			}
		}

		/// <summary>
		/// Closing the stream before the sweep makes this instance's own folder removable too.
		/// </summary>
		private void CleanCacheDirectory()
		{
			// Закрываем поток, оставляя файл блокировки документа на чтение
			DeleteUnLockFile();

			// Перебираем все директории на наличие файлов блокировок. Если нет заблокированных директорий - очищаем всё.
			CheckApplicationCache();
		}
	}
}
