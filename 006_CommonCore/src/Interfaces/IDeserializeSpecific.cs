/*
 * Covers the document-type-specific parts of loading. It reads plist nodes into a document, loads
 * images by file name with an optional guid, maps filter and effect identifiers, and reports the
 * canvas size. T is the concrete IImageDocument type, so results come back typed as
 * ILoadDocumentResult<T>. Every loading method takes a CancellationToken, and loaderId defaults to
 * -1 when a caller passes none.
 */
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;
using MiplWrapper;
using PListNet.Nodes;

namespace Common.Core.Interfaces
{
	public interface IDeserializeSpecific<T> : IImageLoader where T : IImageDocument
	{
		Task<ILoadDocumentResult<T>> LoadInitialAsync(DictionaryNode node, T document, string documentName, IRenderManager renderManager, CancellationToken cancellationToken, long loaderId = -1L);
		IMiplImage LoadImage(string fileName, string imageGuid, CancellationToken cancellationToken, long loaderId = -1L);
		IMiplImage LoadImage(string fileName, CancellationToken cancellationToken, long loaderId = -1L);
		FilterType DeserializeFilterIdentifier(string filterIdentifier);
		DictionaryNode GetEffectsListNode(ArrayNode arrayNode, string effectName, bool isEffectRawSpecific);
		string DeserializeEffectOptionalData(ICacheManager cacheManager, string optionalData);
		Size GetCanvasSize();
		Task<ILoadDocumentResult<T>> LoadInitialPluginSmartAsync(T document, IRenderManager renderManager, CancellationToken cancellationToken, string originalImagePath, string originalImageName, long loaderId = -1L);
	}
}
