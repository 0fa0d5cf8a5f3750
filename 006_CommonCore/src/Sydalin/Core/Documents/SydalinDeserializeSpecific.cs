/*
 * Turns a saved document's plist node, or a plain image path, into a ready editor document.
 * LoadInitialAsync reads the original image's resource name from the node, prefers the compressed
 * copy the cache manager returns and otherwise reads the resource file.
 * LoadInitialPluginSmartAsync reads the file at the path it is given. Both end in InitDocument,
 * which gives the document its image, info and storage data, starts rendering and records the
 * canvas size that GetCanvasSize returns later.
 */
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.MiplModels;
using Common.Core.Models.Document;
using Common.Core.Models.Image;
using Common.Core.Storages;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using MiplWrapper;
using PListNet.Nodes;
using Unity;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// Opens an editor document: the original image comes from the resource the save stored under
    /// SydalinSerializeSpecific.OriginalImageKey, other images and textures from the document cache.
    /// </summary>
    public class SydalinDeserializeSpecific : ImageLoader, IDeserializeSpecific<ISydalinImageDocument>
    {
        private readonly ILoadDocumentResultFactory<ISydalinImageDocument> _resultFactory = new LoadDocumentResultFactory<ISydalinImageDocument>();
        private readonly IDocumentInfoFactory<DocumentInfo> _documentInfoFactory;
        /// <summary>
        /// Size.Empty until an image is set on a document; each successful InitDocument overwrites
        /// it, so it holds the most recent load's size.
        /// </summary>
        private Size _canvasSize = Size.Empty;

        public SydalinDeserializeSpecific(IImageReaderWrapper imageReader, IPreviewLoader previewLoader, IExifLoader exifLoader,
            IDocumentInfoFactory<DocumentInfo> documentInfoFactory)
            : base(imageReader, previewLoader, exifLoader)
        {
            _documentInfoFactory = documentInfoFactory;
        }

        public Task<ILoadDocumentResult<ISydalinImageDocument>> LoadInitialAsync(DictionaryNode node, ISydalinImageDocument document, string documentName,
            IRenderManager renderManager, CancellationToken cancellationToken, long loaderId = -1L)
        {
            // A node without the key, or with an empty value, fails as a parsing error with the
            // key as the error info, and the document is left unchanged.
            var resourceName = node.GetValueStringNode(SydalinSerializeSpecific.OriginalImageKey);
            if (string.IsNullOrEmpty(resourceName))
            {
                return Task.FromResult(_resultFactory.CreateResult(false, DocumentErrorsEnum.ParsingError, SydalinSerializeSpecific.OriginalImageKey, document));
            }

            // A cached compressed copy is decoded in memory, and the resource file is read only
            // when the cache returns null. In both cases InitDocument reports the resource's full
            // path.
            var compressData = document.CacheManager.GetCompressData(resourceName, cancellationToken);
            var image = compressData != null
                ? new MiplImage(IOContainer.Instance.Resolve<IResultFactory>(), IOContainer.Instance.Resolve<IConvertImageHelper>(), compressData)
                : LoadImage(document.CacheManager.GetFullPathToResource(resourceName), cancellationToken, loaderId);

            // The work runs synchronously and the returned task is already complete, so a
            // cancellation thrown inside reaches the caller directly, not through the task.
            return Task.FromResult(InitDocument(document, renderManager, image, document.CacheManager.GetFullPathToResource(resourceName), node, cancellationToken));
        }

        public Task<ILoadDocumentResult<ISydalinImageDocument>> LoadInitialPluginSmartAsync(ISydalinImageDocument document, IRenderManager renderManager,
            CancellationToken cancellationToken, string originalImagePath, string originalImageName, long loaderId = -1L)
        {
            var image = LoadImage(originalImagePath, cancellationToken, loaderId);
            // There is no plist node on this path, so the document info factory receives null.
            return Task.FromResult(InitDocument(document, renderManager, image, originalImagePath, null, cancellationToken));
        }

        public IMiplImage LoadImage(string fileName, string imageGuid, CancellationToken cancellationToken, long loaderId = -1L)
        {
            // Passes an empty canvas size and false to the base loader.
            return LoadImage(fileName, imageGuid, Size.Empty, cancellationToken, false, loaderId: loaderId);
        }

        public IMiplImage LoadImage(string fileName, CancellationToken cancellationToken, long loaderId = -1L)
        {
            return LoadImage(fileName, string.Empty, cancellationToken, loaderId);
        }

        public FilterType DeserializeFilterIdentifier(string filterIdentifier)
        {
            return filterIdentifier.ToFilterType();
        }

        /// <summary>
        /// The saved effect with this identifier; the raw-specific flag does not change the lookup,
        /// since a document saves only the effects its layer used.
        /// </summary>
        public DictionaryNode GetEffectsListNode(ArrayNode arrayNode, string effectName, bool isEffectRawSpecific)
        {
            // Entries that are not dictionaries are skipped. A null array or no match gives null,
            // and when identifiers repeat the first match wins.
            return arrayNode?.OfType<DictionaryNode>().FirstOrDefault(x => x.GetValueStringNode("Identifier") == effectName);
        }

        /// <summary>
        /// Optional data saved as a cached resource name becomes the resource's full path.
        /// </summary>
        public string DeserializeEffectOptionalData(ICacheManager cacheManager, string optionalData)
        {
            // The stored optional data is treated as a resource name in the document's cache.
            return cacheManager.GetFullPathToResource(optionalData);
        }

        public Size GetCanvasSize()
        {
            return _canvasSize;
        }

        private ILoadDocumentResult<ISydalinImageDocument> InitDocument(ISydalinImageDocument document, IRenderManager renderManager, IMiplImage image,
            string path, DictionaryNode documentNode, CancellationToken cancellationToken)
        {
            if (image == null)
            {
                // A failed image read ends here with OpenFailed and the path, before the document
                // is touched.
                return _resultFactory.CreateResult(false, DocumentErrorsEnum.OpenFailed, path, document);
            }

            // The token is checked once, before the first change to the document; the steps after
            // it do not check it again.
            cancellationToken.ThrowIfCancellationRequested();
            document.InitOriginal(image);
            document.DocumentInfo = _documentInfoFactory.CreateDocumentInfo(documentNode);
            // Image info is set before UpdateImageSize. Rendering is set up last, once the storage
            // holds the image's info and size.
            document.ImageStorage.SetImageInfo(CreateImageInfo(image, path, cancellationToken));
            document.ImageStorage.UpdateImageSize();
            _canvasSize = image.GetSize();
            renderManager.SetupRender(document.ImageStorage, document.ProcessingManager, document.FlipRotateImageService, cancellationToken);

            return _resultFactory.CreateResult(true, DocumentErrorsEnum.NoError, string.Empty, document);
        }
    }
}
