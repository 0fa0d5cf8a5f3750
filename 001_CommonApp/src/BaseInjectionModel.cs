/*
 * Builds the application's Unity dependency-injection container. InitIOC creates a fresh container
 * and registers the shared image-reading, rendering, preset, settings and platform services. It
 * then passes the same container to the abstract InitIOC overload so a derived class can add its
 * own types. Workspaces, paths and app settings come from abstract factory methods. The
 * dispatcher, window helper and event aggregator are bridged in from the values given to the
 * constructor, which must have run before the factories read those fields.
 */
using Common.App.Helpers;
using Common.Core.Containers.Interfaces;
using Common.Core.Containers.Models;
using Common.Core.Controllers;
using Common.Core.Images;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Presets;
using Common.Core.Managers;
using Common.Core.Managers.Brush;
using Common.Core.Models;
using Common.Core.Models.Document;
using Common.Core.Models.Filters;
using Common.Core.Models.Image;
using Common.Core.Models.Presets;
using Common.Core.MiplModels;
using Common.Core.Services;
using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;
using Unity;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.FileSystem;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Web.Helpers;
using Common.Web.Helpers.Hardware;
using Sydalin.Core.Storages;
using Common.Files.FileSystem;
using Common.Native.Helpers;
using Common.Plugin;
using Common.Settings;
using Common.Settings.Trace;
using Common.Web.Interfaces;
using MiplWrapper;
using SharpGL.WPF;
using Common.Core.Storages;
using Common.Native.Models;
using Common.Core.Models.Image.Coefficients;
using Common.Crop.Models;
using Common.LoadImage.Models;
using Common.PresetsList.Models;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.Logs;

namespace Common.App
{
    public abstract class BaseInjectionModel
    {
        /// <summary>
        /// Dispatcher, window helper and application name go through OrThrowIfNull when stored; the
        /// event aggregator is stored as given.
        /// </summary>
        protected BaseInjectionModel(System.Windows.Threading.Dispatcher dispatcher, IEventAggregator eventAggregator, IWindowHelper windowHelper, string applicationName)
        {
            _windowsDispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            _windowHelper = windowHelper.OrThrowIfNull(nameof(windowHelper));
            _eventAggregator = eventAggregator;
            ApplicationName = applicationName.OrThrowIfNull(nameof(applicationName));
        }

        /// <summary>
        /// Each call builds a separate container, so every singleton below is single per container,
        /// not per process. The cached dispatcher is the exception, because it lives on this
        /// object.
        /// </summary>
        public IUnityContainer InitIOC()
        {
            var container = new UnityContainer();
            // RegisterType entries are transient and yield a new instance on every resolve.
            // RegisterSingleton entries are created on first resolve and reused for the
            // container's lifetime.
            container.RegisterSingleton<IArgumentsProvider, ArgumentsProvider>();
            container.RegisterType<IEffectParameterFactory, EffectParameterFactory>();
            container.RegisterType<IResultFactory, ResultFactory>();
            container.RegisterType<IConvertImageHelper, ConvertImageHelper>();
            container.RegisterType<IPreviewReader, MiplPreviewReader>();
            container.RegisterType<IExifLoader, ExifLoader>();
            container.RegisterType<IImageReader, MiplImageReader>();
            container.RegisterType<IImageReaderWrapper, ImageReaderWrapper>();
            container.RegisterType<IMiplExifReader, MiplExifReader>();
            container.RegisterType<IImageWriter, MiplImageWriter>();
            container.RegisterType<IImageWriterWrapper, ImageWriterWrapper>();
            container.RegisterType<ITextureLoader, TextureLoader>();
            container.RegisterType<IPreviewLoader, PreviewLoader>();
            container.RegisterType<IImageLoader, ImageLoader>();
            container.RegisterSingleton<OpenGLContext>();
            // RegisterFactory defers the call: GetDispatcher, and the abstract factories below,
            // run when Unity resolves the interface, not during registration.
            container.RegisterFactory<IDispatcher>(GetDispatcher);
            // Window helper and event aggregator resolve to the instances handed to the
            // constructor rather than objects Unity constructs.
            container.RegisterFactory<IWindowHelper>(_ => _windowHelper);
            container.RegisterFactory<IEventAggregator>(_ => _eventAggregator);
            container.RegisterSingleton<ITaskManager, TaskManager>();
            container.RegisterSingleton<IUIController, UIController>();
            container.RegisterSingleton<IRenderManager, RenderManager>();
            container.RegisterSingleton<SydalinStorage>();
            container.RegisterType<INumberGeneratorService, NumberGeneratorService>();
            container.RegisterSingleton<IPresetsStorage, PresetsStorage>();
            container.RegisterSingleton<IRuntimeInfoProvider, RuntimeInfoProvider>();
            container.RegisterSingleton<IFiltersInfo, FiltersInfo>();
            container.RegisterFactory<IWorkspacesList>(GetWorkspacesList);
            container.RegisterFactory<IPathsProvider>(GetPathsProvider);
            container.RegisterSingleton<IDebugSettingsProvider, DebugSettingsProvider>();
            container.RegisterSingleton<IInstallerSettings, InstallerSettings>();
            container.RegisterSingleton<IAnalyticsHelper, AnalyticsHelper>();
            container.RegisterSingleton<IPresetDeserializer, PresetDeserializer>();
            container.RegisterSingleton<IPluginManager, PluginManager>();
            container.RegisterSingleton<BrushManager, BrushManager>();
            container.RegisterSingleton<IImageSizeCalculator, ImageSizeCalculator>();
            container.RegisterSingleton<IHardwareHelper, HardwareHelper>();
            container.RegisterSingleton<IImageSizeCoefficientCalculator, ImageSizeCoefficientCalculator>();
            container.RegisterSingleton<CropImageModel, CropImageModel>();
            container.RegisterSingleton<ICommonSettings, CommonSettings>();
            container.RegisterSingleton<IBrushService, BrushService>();
            container.RegisterSingleton<IFileSystemApi, FileSystemApi>();
            container.RegisterSingleton<INavigationManager, NavigationManager>();
            container.RegisterFactory<IAppSettings>(GetAppSettings);
            container.RegisterSingleton<IPreviewImageFactory, PreviewImageFactory>();
            container.RegisterSingleton<IHistogramGeneratorFactory, HistogramGeneratorFactory>();
            container.RegisterType<IDocumentInfoFactory<DocumentInfo>, DocumentInfoFactory>();
            // Runs after all base registrations, so a derived mapping for an interface already
            // registered above replaces it as Unity's default mapping.
            InitIOC(container);

            return container;
        }

        /// <summary>
        /// Receives the container the public InitIOC has just filled with the base registrations.
        /// </summary>
        protected abstract void InitIOC(IUnityContainer container);

        /// <summary>
        /// Invoked by Unity when IWorkspacesList is resolved, not when the container is built.
        /// </summary>
        protected abstract IWorkspacesList GetWorkspacesList(IUnityContainer container);

        protected abstract IPathsProvider GetPathsProvider(IUnityContainer container);

        protected abstract IAppSettings GetAppSettings(IUnityContainer container);

        /// <summary>
        /// The first call wraps the WPF dispatcher in an ApplicationDispatcher and caches it. Later
        /// calls return that instance, so every resolve, in every container built by this object,
        /// shares one wrapper.
        /// </summary>
        private IDispatcher GetDispatcher(IUnityContainer container)
        {
            return _applicationDispatcher ?? (_applicationDispatcher = new ApplicationDispatcher(_windowsDispatcher));
        }

        protected readonly string ApplicationName;
        private readonly System.Windows.Threading.Dispatcher _windowsDispatcher;
        private readonly IWindowHelper _windowHelper;
        /// <summary>
        /// Stays null until GetDispatcher first runs.
        /// </summary>
        private IDispatcher _applicationDispatcher;
        private readonly IEventAggregator _eventAggregator;
    }
}
