/*
 * Registers the DAM application's services in a Unity container on top of the library-level
 * registrations. It picks plugin or standalone implementations by IsPlugin, and logged or plain
 * node and import implementations by IsProfilePerformance. The paths provider, catalog paths
 * provider, ignore-path provider and event mediator container are registered as factories. Apart
 * from the catalog paths provider, each factory creates its object on the first resolve and keeps
 * it in a field, so later resolves return the same instance. The catalog and ignore-path providers
 * both resolve IDAMPathsProvider, so they depend on the object built by GetPathsProvider.
 */
using System.Windows.Threading;
using Common.App;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Migration;
using Sydalin.DAM.Core.Models.Import;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Infrastructure.Common;
using Sydalin.DAM.Infrastructure.Interfaces;
using Prism.Events;
using Unity;

namespace Sydalin.DAM.AppBase
{
    /// <seealso cref="Common.App.LibraryInjectionModel" />
    public abstract class AppInjectionModel : LibraryInjectionModel
    {
        /// <summary>
        /// Null until the first IIgnorePathsProvider resolve, then holds the instance returned by
        /// every later resolve.
        /// </summary>
        private IIgnorePathsProvider _ignorePathsProvider;
        /// <summary>
        /// Null until the first IEventMediatorContainer resolve, then reused.
        /// </summary>
        private IEventMediatorContainer _eventMediatorContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppInjectionModel"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="windowHelper">The window helper.</param>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="isPlugin">if set to <c>true</c> [is plugin].</param>
        /// <param name="isProfilePerformance"></param>
        protected AppInjectionModel(Dispatcher dispatcher, IEventAggregator eventAggregator,
                                    IWindowHelper windowHelper, string applicationName, bool isPlugin,
                                    bool isProfilePerformance)
            : base(dispatcher, eventAggregator, windowHelper, applicationName, isPlugin, isProfilePerformance)
        {
        }

        protected override void InitIOC(IUnityContainer container)
        {
            // Base registrations go first, so any DAM registration below for the same interface
            // replaces the base one as the default mapping.
            base.InitIOC(container);

            // GetPathsProvider returns an IPathsProvider, so the cached object is cast to the DAM
            // interface here.
            container.RegisterFactory<IDAMPathsProvider>(c => (IDAMPathsProvider)GetPathsProvider(c));
            container.RegisterFactory<IDAMCatalogPathsProvider>(GetCatalogPathsProvider);
            container.RegisterFactory<IIgnorePathsProvider>(GetIgnorePathsProvider);
            container.RegisterFactory<IEventMediatorContainer>(GetEventMediatorContainer);

            // Plugin-dependent and profiling-dependent singletons are registered after the
            // factories.
            InitPluginTypes(container);
            InitPerfomanceTypes(container);
        }

        private IIgnorePathsProvider GetIgnorePathsProvider(IUnityContainer container)
        {
            // The instance is built on the first call only, and the container argument of later
            // calls is not used.
            if (_ignorePathsProvider == null)
            {
                var pathsProvider = container.Resolve<IDAMPathsProvider>();
                // In standalone mode the catalog file path is read once, at the first resolve. A
                // catalog switch after that is not seen by this cached provider.
                _ignorePathsProvider = IsPlugin ? new PluginIgnorePathProvider() : (IIgnorePathsProvider)new IgnorePathsProvider(pathsProvider.CatalogPathsProvider.CurrentCatalogFilePath);
            }

            return _ignorePathsProvider;
        }

        /// <summary>
        /// Инициализирует Юнити с типами для плагина
        /// </summary>
        protected virtual void InitPluginTypes(IUnityContainer container)
        {
            // Plugin mode uses a plugin images manager and DBManagerFake, and registers no
            // DBContext. Standalone mode registers the real DBManager and a DBContext singleton.
            if (IsPlugin)
            {
                // IMigrator is registered here only in plugin mode.
                container.RegisterSingleton<IMigrator, DAMMigrator>();

                container.RegisterSingleton<IImagesManager, ImagesManagerPlugin>();
                container.RegisterSingleton<IDBManager, DBManagerFake>();
            }
            else
            {
                container.RegisterSingleton<IImagesManager, ImagesManager>();
                container.RegisterSingleton<IDBManager, DBManager>();
                container.RegisterSingleton<DBContext>();
            }
        }

        /// <summary>
        /// Инициализирует Юнити с типами для проффилировщика производительности
        /// </summary>
        /// <param name="container">The container.</param>
        private void InitPerfomanceTypes(IUnityContainer container)
        {
            // With profiling on, the logging variants of the node manager and folder importer take
            // the place of the plain ones.
            if (IsProfilePerformance)
            {
                container.RegisterSingleton<INodeManager, NodeManagerWithLog>();
                container.RegisterSingleton<IFolderImporter, FolderImporterWithLog>();
            }
            else
            {
                container.RegisterSingleton<INodeManager, NodeManager>();
                container.RegisterSingleton<IFolderImporter, FolderImporter>();
            }
        }

        private IDAMCatalogPathsProvider GetCatalogPathsProvider(IUnityContainer container)
        {
            // Not cached itself: CatalogPathsProvider is read from the shared paths provider on
            // every resolve.
            var pathsProvider = container.Resolve<IDAMPathsProvider>();
            return pathsProvider.CatalogPathsProvider;
        }

        /// <summary>
        /// Gets the paths provider.
        /// </summary>
        /// <returns></returns>
        protected override IPathsProvider GetPathsProvider(IUnityContainer container)
        {
            // The instance is stored in the base PathsProvider property, so base and DAM
            // registrations share one object. For example, with IsPlugin false, the first call
            // creates a DAMPathsProvider(ApplicationName) and every later call returns it.
            return PathsProvider ?? (PathsProvider = IsPlugin
                   ? new PluginPathsProvider(ApplicationName)
                   : (IPathsProvider)new DAMPathsProvider(ApplicationName));
        }

        private IEventMediatorContainer GetEventMediatorContainer(IUnityContainer container)
        {
            if (_eventMediatorContainer != null)
            {
                return _eventMediatorContainer;
            }
            // Two event groups are registered, each keyed by its own type. The field is set only
            // after both are added.
            var eventMediatorContainer = new EventMediatorContainer();
            eventMediatorContainer.RegisterEventGroup(typeof(ImageModelEventsGroup), new ImageModelEventsGroup());
            eventMediatorContainer.RegisterEventGroup(typeof(RawJpgPairEventsGroup), new RawJpgPairEventsGroup());
            _eventMediatorContainer = eventMediatorContainer;
            return _eventMediatorContainer;
        }
    }
}
