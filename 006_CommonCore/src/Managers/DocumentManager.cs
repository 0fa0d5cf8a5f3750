using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.Models.Document;
using Common.Core.Processing;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;

namespace Common.Core.Managers
{
	/// <summary>
	/// Менеджер документов
	/// </summary>
	public class DocumentManager : IDocumentManager
	{
		/// <summary>
		/// Сохраняет документ
		/// </summary>
		/// <param name="pathToDocument">путь к файлу</param>
		/// <param name="document">документ</param>
		/// <returns>Удалось ли сохранить документ.</returns>
		public bool SaveDocument(string pathToDocument, IImageDocument document)
		{
			// A full save keeps the original image and all history steps.
			return SaveDocument(pathToDocument, document, true, true);
		}

		public bool SaveDocumentPluginSmart(string pathToDocument, IImageDocument document)
		{
			// This variant saves without the original image and with only the current history
			// step.
			return SaveDocument(pathToDocument, document, false, false);
		}

		/// <summary>
		/// Загружает документ
		/// </summary>
		/// <param name="path">путь к файлу</param>
		/// <param name="document">Тип документа</param>
		/// <param name="factory">Фабрика для создания иезультата загрузки</param>
		/// <param name="deserializeSpecific">Специфика десериализации</param>
		/// <param name="renderManager">Менеджер рендеринга</param>
		/// <param name="layersManager">Менеджер слоёв</param>
		/// <param name="brushService">Сервис кистей</param>
		/// <param name="uiController">Контроллер UI</param>
		/// <returns>удалось ли загрузить документ</returns>
		public async Task<ILoadDocumentResult<T>> LoadDocument<T>(string path, T document, ILoadDocumentResultFactory<T> factory,
			IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager,
			IBrushService brushService, IUIController uiController, CancellationToken cancellationToken) where T : IImageDocument

		{
			// The archive is extracted into the cache before parsing; on failure nothing is
			// parsed.
			if (!document.CacheManager.LoadDocumentFile(path))
			{
				return factory.CreateResult(false, DocumentErrorsEnum.OpenFailed, string.Empty, document);
			}

			var documentParser = new DeserializeDocument();
			var result = await documentParser.LoadDocumentAsync(document, deserializeSpecific, path, factory, renderManager,
				layersManager, brushService, uiController, cancellationToken);

			if (result.IsSuccess)
			{
				// The checkpoint is set only on success, so a failed load leaves the document
				// marked as it was.
				document.SetSaveCheckPoint();
				// This path keeps the full path as the name, while the plug-in load and save keep
				// only the file name.
				document.Name = path;
			}

			return result;
		}

		/// <summary>
		/// Загружает документ
		/// </summary>
		/// <param name="path">путь к файлу</param>
		/// <param name="document">Тип документа</param>
		/// <param name="factory">Фабрика для создания иезультата загрузки</param>
		/// <param name="deserializeSpecific">Специфика десериализации</param>
		/// <param name="renderManager">Менеджер рендеринга</param>
		/// <param name="layersManager">Менеджер слоёв</param>
		/// <param name="brushService">Сервис кистей</param>
		/// <param name="uiController">Контроллер UI</param>
		/// <param name="originalImagePath">Оригинальный файл</param>
		/// <param name="originalImageName">Имя оригинального файла</param>
		/// <returns>удалось ли загрузить документ</returns>
		public async Task<ILoadDocumentResult<T>> LoadDocumentPluginSmart<T>(string path, T document, ILoadDocumentResultFactory<T> factory,
			IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager,
			IBrushService brushService, IUIController uiController, CancellationToken cancellationToken,
			string originalImagePath, string originalImageName) where T : IImageDocument

		{
			if (!document.CacheManager.LoadDocumentFile(path))
			{
				return factory.CreateResult(false, DocumentErrorsEnum.OpenFailed, string.Empty, document);
			}

			var documentParser = new DeserializeDocument();
			var result = await documentParser.LoadDocumentPluginSmartAsync(document, deserializeSpecific, factory, renderManager,
				layersManager, brushService, uiController, cancellationToken, originalImagePath, originalImageName);

			if (result.IsSuccess)
			{
				document.SetSaveCheckPoint();
				document.Name = System.IO.Path.GetFileName(path);
			}

			return result;
		}

		public IDeserializeDocumentResult DeserializeDocument<T>(string path, ICacheManager cacheManager,
			IDocumentInfoFactory<T> infoFactory) where T : IDocumentInfo
		{
			// Extraction replaces the given cache manager's folder contents before parsing.
			if (!cacheManager.LoadDocumentFile(path))
			{
				return new DeserializeDocumentResult(DocumentErrorsEnum.OpenFailed, string.Empty);
			}

			var documentParser = new ImageDocumentParser();
			return documentParser.DeserializeDocument(cacheManager, infoFactory);
		}

		private static bool SaveDocument(string pathToDocument, IImageDocument document, bool saveOriginalImage, bool saveHistory)
		{
			var documentParser = new SerializeDocument(document);

			if (!documentParser.SaveDocument(saveHistory, saveOriginalImage))
			{
				return false;
			}

			// With history off, only the current step's Guid is passed so the archive holds just
			// that step; an empty string means all steps.
			var singleHistoryGuid = saveHistory ? string.Empty : document.HistoryService.CurrentHistoryStep.Guid;

			// The serializer writes into the cache first; packing then reads those files, so the
			// order must stay.
			if (!document.CacheManager.SaveDocumentFile(pathToDocument, singleHistoryGuid))
			{
				return false;
			}

			// Name and checkpoint change only after both steps succeed.
			document.Name = System.IO.Path.GetFileName(pathToDocument);
			document.SetSaveCheckPoint();
			return true;
		}
	}
}
