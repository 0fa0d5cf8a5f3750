/*
 * Reads, loads and saves image documents. DeserializeDocument uses the given IDocumentInfoFactory,
 * while LoadDocument and its plugin-smart variant receive every collaborator as an argument on
 * each call, from the render manager to the UI controller. The plugin-smart variant also takes the
 * original image path and name. Both save methods report success as a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces.History;
using Common.Core.Services;

namespace Common.Core.Interfaces
{
	public interface IDocumentManager
	{
		IDeserializeDocumentResult DeserializeDocument<T>(string path, ICacheManager cacheManager, IDocumentInfoFactory<T> infoFactory) where T: IDocumentInfo;
		Task<ILoadDocumentResult<T>> LoadDocument<T>(string path, T document, ILoadDocumentResultFactory<T> factory, 
			IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, 
			ILayersManager layersManager, IBrushService brushService, IUIController uiController, CancellationToken cancellationToken) where T : IImageDocument;
		Task<ILoadDocumentResult<T>> LoadDocumentPluginSmart<T>(string path, T document, ILoadDocumentResultFactory<T> factory,
			IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager,
			ILayersManager layersManager, IBrushService brushService, IUIController uiController,
			CancellationToken cancellationToken, string originalImagePath, string originalImageName) where T : IImageDocument;
		bool SaveDocument(string pathToDocument, IImageDocument document);
		bool SaveDocumentPluginSmart(string pathToDocument, IImageDocument document);
	}
}
