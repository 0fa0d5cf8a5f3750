/*
 * Declares how image documents of type T are saved, loaded and unpacked, with helpers that pick
 * loadable files out of lists of names or paths. Saving and unpacking each have a synchronous form
 * and an asynchronous form. The asynchronous form also takes an ITaskManager. The loading methods
 * take their collaborators as arguments: document, render, layers, brush and UI. Type parameter U
 * on the unpack methods sets the document info type that the given factory builds.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces.History;
using Common.Core.Services;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    public interface ILoadManager<T> where T : IImageDocument
    {
        bool SaveDocument(IDocumentManager documentManager, T document, string fileName);
        Task<bool> SaveDocumentAsync(IDocumentManager documentManager, ITaskManager taskManager, T document, string fileName);
        Task<ILoadDocumentResult<T>> LoadDocument(string fileName, IDocumentManager documentManager, T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, IUIController uiController);
        /// <summary>
        /// Takes the same arguments as LoadDocument, plus the path and the name of an original
        /// image.
        /// </summary>
        Task<ILoadDocumentResult<T>> LoadDocumentPluginSmart(string fileName, IDocumentManager documentManager, T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, IUIController uiController, string originalImagePath, string originalImageName);
        IDeserializeDocumentResult UnpackDocument<U>(string path, IDocumentManager documentManager, ICacheManager cacheManager, IDocumentInfoFactory<U> infoFactory) where U : IDocumentInfo;
        Task<IDeserializeDocumentResult> UnpackDocumentAsync<U>(string path, IDocumentManager documentManager, ITaskManager taskManager, ICacheManager cacheManager, IDocumentInfoFactory<U> infoFactory) where U : IDocumentInfo;
        Task InitDocumentWithImageAsync(T document, IRenderManager renderManager, IMiplImage image, ImageInfo imageInfo, bool isNewDocument, CancellationToken token);
        /// <summary>
        /// The document getters differ in what they return: GetLoadingFileDocument returns one
        /// string, GetLoadingFilesDocument a list.
        /// </summary>
        string GetLoadingFileDocument(IEnumerable<string> fileNames);
        List<string> GetLoadingFilesDocument(IEnumerable<string> filesPath);
        bool CheckLoadingFileDocument(string fileName);
        string GetLoadingFilePresetPack(IEnumerable<string> fileNames);
    }
}
