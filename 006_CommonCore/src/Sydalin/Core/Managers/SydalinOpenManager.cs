using System.Drawing;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Models.HistoryStep;
using Common.Core.Models.Image;
using Common.Core.Processing;
using Common.Core.Services;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using Prism.Events;
using Sydalin.Core.Documents;
using Unity;

namespace Sydalin.Core.Managers
{
    /// <summary>
    /// Opens a file in the editor as the current document: a project file opens as the project it
    /// holds, any other file is loaded as an image into a new document. A file that cannot be read
    /// makes no document and leaves the current one open; the loader's code tells why.
    /// </summary>
    public class SydalinOpenManager
    {
        private readonly IImageLoader _imageLoader;
        private readonly ILoadManager<ISydalinImageDocument> _loadManager;
        private readonly IDocumentManager _documentManager;
        private readonly IDeserializeSpecific<ISydalinImageDocument> _deserializeSpecific;
        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private readonly IBrushService _brushService;
        private readonly IUIController _uiController;
        private readonly IDispatcher _dispatcher;
        private readonly IAppSettings _appSettings;
        private ISydalinImageDocument _document;

        public SydalinOpenManager(IImageLoader imageLoader, ILoadManager<ISydalinImageDocument> loadManager, IDocumentManager documentManager,
            IDeserializeSpecific<ISydalinImageDocument> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager,
            IBrushService brushService, IUIController uiController, IDispatcher dispatcher, IAppSettings appSettings)
        {
            _imageLoader = imageLoader;
            _loadManager = loadManager;
            _documentManager = documentManager;
            _deserializeSpecific = deserializeSpecific;
            _renderManager = renderManager;
            _layersManager = layersManager;
            _brushService = brushService;
            _uiController = uiController;
            _dispatcher = dispatcher;
            _appSettings = appSettings;
        }

        /// <summary>
        /// IR_OK once the file is the editor's document and the editor is shown; a project that
        /// does not open gives IR_NOT_SUPPORTED_FORMAT.
        /// </summary>
        public async Task<MiplReaderErrorCode> OpenAsync(string path)
        {
            var guid = Guid.NewGuid().ToString();
            ISydalinImageDocument document;
            if (_loadManager.CheckLoadingFileDocument(path))
            {
                document = CreateDocument(guid, _renderManager.ImageState);
                // The current document's rendering ends before the new one's starts.
                _renderManager.ClearRender();
                var result = await _loadManager.LoadDocument(path, _documentManager, document, _deserializeSpecific, _renderManager,
                    _layersManager, _brushService, _uiController).ConfigureAwait(false);
                if (!result.IsSuccess)
                {
                    Log.Warning($"The project {path} was not opened: {result.ErrorCode} {result.ErrorInfo}");
                    document.CleanDocument();
                    return MiplReaderErrorCode.IR_NOT_SUPPORTED_FORMAT;
                }
            }
            else
            {
                var loaded = _imageLoader.OpenImage(path, guid, Size.Empty, CancellationToken.None, _appSettings.IsRawDevelopApplyInLoadImage);
                if (loaded.LoadResult != MiplReaderErrorCode.IR_OK)
                {
                    Log.Warning($"The image {path} was not opened: {loaded.LoadResult}");
                    return loaded.LoadResult;
                }

                document = CreateDocument(guid, _renderManager.ImageState);
                document.Name = Path.GetFileName(path);
                _renderManager.ClearRender();
                await _loadManager.InitDocumentWithImageAsync(document, _renderManager, loaded.Image,
                    _imageLoader.CreateImageInfo(loaded.Image, path, CancellationToken.None), true, CancellationToken.None).ConfigureAwait(false);
            }

            _document?.CleanDocument();
            _document = document;
            _dispatcher.Invoke(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Develop));
            _uiController.RaiseCurrentDocumentChanged(document);
            return MiplReaderErrorCode.IR_OK;
        }

        /// <summary>
        /// The image at path in a document of its own beside the editor's, made as an image's
        /// document is made above but with an image state of its own and no renderer: the editor
        /// goes on showing the open document. Null when the file cannot be read.
        /// </summary>
        public async Task<ISydalinImageDocument> LoadImageDocumentAsync(string path)
        {
            var guid = Guid.NewGuid().ToString();
            var loaded = _imageLoader.OpenImage(path, guid, Size.Empty, CancellationToken.None, _appSettings.IsRawDevelopApplyInLoadImage);
            if (loaded.LoadResult != MiplReaderErrorCode.IR_OK)
            {
                Log.Warning($"The image {path} was not opened: {loaded.LoadResult}");
                return null;
            }

            var imageInfo = _imageLoader.CreateImageInfo(loaded.Image, path, CancellationToken.None);
            var imageState = new ImageState(IOContainer.Instance.Resolve<IImageSizeCalculator>(), IOContainer.Instance.Resolve<IEventAggregator>());
            // The view sets the editor's image state up; this one is set up for the image alone.
            imageState.InitImageState(imageInfo.ImageSize);
            var document = CreateDocument(guid, imageState);
            document.Name = Path.GetFileName(path);
            await _loadManager.InitDocumentWithImageAsync(document, null, loaded.Image, imageInfo, true, CancellationToken.None).ConfigureAwait(false);
            return document;
        }

        /// <summary>
        /// A document with its own processing and cache, and every manager and service it names, over
        /// the image state given (the editor's renderer's, or one of its own).
        /// </summary>
        private ISydalinImageDocument CreateDocument(string guid, IImageState imageState)
        {
            var container = IOContainer.Instance;
            var settings = _appSettings.ProcessingSettings;
            var processing = new ProcessingManager(settings);
            var imageStorage = new ImageStorage { ImageState = imageState };
            var document = new ImageDocument(processing, container.Resolve<CacheManager>(), imageStorage, guid, CancellationToken.None);
            var numbers = document.NumberGeneratorService;

            document.LayersManager = _layersManager;
            document.HistoryManager = container.Resolve<HistoryManager>();
            document.HistoryService = new HistoryService(document, document.HistoryManager, container.Resolve<HistoryStepSerializer>(),
                _renderManager, _layersManager, _brushService);
            var history = document.HistoryService;
            document.FlipRotateImageManager = new FlipRotateImageManager(imageStorage, _uiController);
            document.FlipRotateImageService = new FlipRotateImageService(history, _layersManager, _renderManager, _brushService, document.FlipRotateImageManager);
            document.FiltersService = new FiltersService(history, _layersManager, container.Resolve<IHistoryStepNamesProvider>());
            document.LayersService = new LayersService(history, _layersManager);
            document.MaskManager = new MaskManager(processing, imageStorage);
            document.MasksService = new MasksService(history, document.MaskManager, _layersManager);
            document.CloneAndStampManager = new CloneAndStampManager(processing, imageStorage);
            document.CloneAndStampService = new CloneAndStampService(history, document.CloneAndStampManager);
            document.EraseManager = new EraseManager(processing, imageStorage, numbers, container.Resolve<IEraseSettings>());
            document.EraseService = new EraseService(history, document.EraseManager, _layersManager);
            document.CropManager = new CropManager(settings);
            document.CropService = new CropService(history, document.CropManager);
            document.PickerManager = new PickerManager(settings);
            document.PickerService = new PickerService(document.PickerManager, _layersManager);
            document.ExportManager = new ExportManager(processing, imageStorage, settings, numbers, container.Resolve<IFiltersInfo>(),
                container.Resolve<IEffectParameterFactory>());
            document.WorkspacesManager = container.Resolve<IWorkspacesManager>();
            document.WorkspacesService = new WorkspacesService(_dispatcher, history, _layersManager, document.WorkspacesManager,
                container.Resolve<IWorkspacesList>());
            return document;
        }
    }
}
