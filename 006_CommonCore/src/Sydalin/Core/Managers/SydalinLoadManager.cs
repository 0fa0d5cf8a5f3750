/*
 * Saves, opens and recognizes editor documents. Save, load and unpack calls go to the document
 * manager it is given, and the async variants run the same synchronous call through the task
 * manager. Loads use the document's own cancellation token and this instance's result factory.
 * InitDocumentWithImageAsync prepares a document from an image that is already loaded. A file
 * counts as a document only when it is a zip archive holding MainDocumentEntryName, and as a
 * preset pack when its extension is one listed in the application settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models.Document;
using Common.Core.Services;
using Common.Infrastructure.Interfaces;
using MiplWrapper;
using Sydalin.Core.Documents;

namespace Sydalin.Core.Managers
{
    /// <summary>
    /// Saves, opens and unpacks editor documents through the document manager. A document file is
    /// a zip archive holding the main document plist under Contents.
    /// </summary>
    public class SydalinLoadManager : ILoadManager<ISydalinImageDocument>
    {
        /// <summary>
        /// Zip entry names use '/' on every platform, and the archive is searched for this exact
        /// name.
        /// </summary>
        private static readonly string MainDocumentEntryName = CacheManager.ContentDirectory + "/" + CacheManager.MainFileDocumentName;

        private readonly IAppSettings _appSettings;
        private readonly IDocumentInfoFactory<DocumentInfo> _documentInfoFactory;
        private readonly ILoadDocumentResultFactory<ISydalinImageDocument> _resultFactory =
            new LoadDocumentResultFactory<ISydalinImageDocument>();

        public SydalinLoadManager(IAppSettings appSettings, IDocumentInfoFactory<DocumentInfo> documentInfoFactory)
        {
            _appSettings = appSettings;
            _documentInfoFactory = documentInfoFactory;
        }

        public bool SaveDocument(IDocumentManager documentManager, ISydalinImageDocument document, string fileName)
        {
            return documentManager.SaveDocument(fileName, document);
        }

        public Task<bool> SaveDocumentAsync(IDocumentManager documentManager, ITaskManager taskManager, ISydalinImageDocument document, string fileName)
        {
            // The synchronous save runs as scheduled work; the task's result is the document
            // manager's answer.
            return taskManager.ScheduleAsync(() => SaveDocument(documentManager, document, fileName));
        }

        public Task<ILoadDocumentResult<ISydalinImageDocument>> LoadDocument(string fileName, IDocumentManager documentManager,
            ISydalinImageDocument document, IDeserializeSpecific<ISydalinImageDocument> deserializeSpecific, IRenderManager renderManager,
            ILayersManager layersManager, IBrushService brushService, IUIController uiController)
        {
            // The cancellation token comes from the document, not from the caller.
            return documentManager.LoadDocument(fileName, document, _resultFactory, deserializeSpecific, renderManager, layersManager,
                brushService, uiController, document.CancellationToken);
        }

        public Task<ILoadDocumentResult<ISydalinImageDocument>> LoadDocumentPluginSmart(string fileName, IDocumentManager documentManager,
            ISydalinImageDocument document, IDeserializeSpecific<ISydalinImageDocument> deserializeSpecific, IRenderManager renderManager,
            ILayersManager layersManager, IBrushService brushService, IUIController uiController, string originalImagePath, string originalImageName)
        {
            return documentManager.LoadDocumentPluginSmart(fileName, document, _resultFactory, deserializeSpecific, renderManager,
                layersManager, brushService, uiController, document.CancellationToken, originalImagePath, originalImageName);
        }

        public IDeserializeDocumentResult UnpackDocument<U>(string path, IDocumentManager documentManager, ICacheManager cacheManager,
            IDocumentInfoFactory<U> infoFactory) where U : IDocumentInfo
        {
            return documentManager.DeserializeDocument(path, cacheManager, infoFactory);
        }

        public Task<IDeserializeDocumentResult> UnpackDocumentAsync<U>(string path, IDocumentManager documentManager, ITaskManager taskManager,
            ICacheManager cacheManager, IDocumentInfoFactory<U> infoFactory) where U : IDocumentInfo
        {
            // Same as UnpackDocument, run as scheduled work.
            return taskManager.ScheduleAsync(() => UnpackDocument(path, documentManager, cacheManager, infoFactory));
        }

        /// <summary>
        /// Gives the document its image and prepares its rendering (by the render manager given; a
        /// document beside the editor's is given none); a new document gets the image as its base
        /// layer, starts its history with the original step and takes the running application's
        /// document info.
        /// </summary>
        public async Task InitDocumentWithImageAsync(ISydalinImageDocument document, IRenderManager renderManager, IMiplImage image,
            ImageInfo imageInfo, bool isNewDocument, CancellationToken token)
        {
            // The token is checked only here, so no later step in this method is stopped by it.
            token.ThrowIfCancellationRequested();
            document.InitOriginal(image);
            document.ImageStorage.SetImageInfo(imageInfo);
            document.ImageStorage.UpdateImageSize();
            // With a null render manager, rendering setup is skipped.
            renderManager?.SetupRender(document.ImageStorage, document.ProcessingManager, document.FlipRotateImageService, token);

            // When isNewDocument is false, the method ends after the image and rendering setup,
            // and layers, document info and history are left as they are.
            if (isNewDocument)
            {
                // The original history step is added only after this layer load completes. A null
                // FileInfo passes a null path and name.
                await document.LayersManager.LoadImageWaitRenderAsync(document, imageInfo.FileInfo?.FullName, imageInfo.FileInfo?.Name, null, true, token)
                    .ConfigureAwait(false);
                document.DocumentInfo = _documentInfoFactory.CreateDocumentInfo(null);
                await document.HistoryService.AddOriginalStepAsync().ConfigureAwait(false);
                // Marking the checkpoint last makes a fresh document report no unsaved changes,
                // because LastSavedHistoryStep becomes the index of the step just added.
                document.SetSaveCheckPoint();
            }
        }

        public string GetLoadingFileDocument(IEnumerable<string> fileNames)
        {
            // Null when no path passes the check.
            return fileNames.FirstOrDefault(CheckLoadingFileDocument);
        }

        public List<string> GetLoadingFilesDocument(IEnumerable<string> filesPath)
        {
            // Keeps every path that passes, in input order.
            return filesPath.Where(CheckLoadingFileDocument).ToList();
        }

        public bool CheckLoadingFileDocument(string fileName)
        {
            // A missing path is rejected without trying to open it.
            if (!File.Exists(fileName))
            {
                return false;
            }

            try
            {
                using (var archive = ZipFile.OpenRead(fileName))
                {
                    return archive.GetEntry(MainDocumentEntryName) != null;
                }
            }
            catch (InvalidDataException)
            {
                // A file that is not a readable zip archive is not a document. Only
                // InvalidDataException is caught, so other errors, such as access failures, reach
                // the caller.
                return false;
            }
        }

        public string GetLoadingFilePresetPack(IEnumerable<string> fileNames)
        {
            var packExtensions = _appSettings.ProcessingSettings.SupportedPresetPackExtensions;
            // Path.GetExtension keeps the leading dot, so "a.PACK" gives ".PACK", which matches a
            // listed ".pack" under the case-insensitive compare. A name without an extension gives
            // an empty string and matches none.
            return fileNames.FirstOrDefault(fileName =>
                packExtensions.Any(extension => string.Equals(Path.GetExtension(fileName), extension, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
