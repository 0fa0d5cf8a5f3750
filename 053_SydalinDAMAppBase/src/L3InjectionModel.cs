/*
 * Extends the DAM application registrations with editor-level services: layers, filters and
 * effects factories, presets, history, workspaces, image menu items, crop, erase settings and
 * panel visibility. InitIOC first runs the AppInjectionModel registrations, then adds its own, and
 * ends with the overridable InitBase hook. GetWorkspacesList builds a single WorkspacesList from
 * services resolved out of the container and caches it.
 */
using System.Windows.Threading;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.ImageView;
using Common.Core.Interfaces.Presets;
using Common.Core.Managers;
using Common.Core.Managers.Layers;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Core.Models.Presets;
using Common.Core.Processing.RenderSettings;
using Common.Core.Storages;
using Common.Crop.ViewModels;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Models;
using Sydalin.Core.Providers;
using Sydalin.DAM.AppBase.Models;
using Sydalin.DAM.Core.Converters;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Migration;
using Sydalin.DAM.Gallery.Helpers;
using Sydalin.DAM.Gallery.Interfaces;
using Sydalin.DAM.Gallery.MenuItems.Image;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.MainContent.Models;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.Models.Factories;
using MiplWrapper;
using Prism.Events;
using Unity;
using Unity.Injection;

namespace Sydalin.DAM.AppBase
{
    public class L3InjectionModel : AppInjectionModel
    {
        /// <summary>
        /// Null until GetWorkspacesList first runs, then returned by every later call.
        /// </summary>
        private IWorkspacesList _workspaceList;

        public L3InjectionModel(Dispatcher dispatcher, IEventAggregator eventAggregator,
                                IWindowHelper windowHelper, string applicationName,
                                bool isPlugin, bool isProfilePerformance)
            : base(dispatcher, eventAggregator, windowHelper, applicationName, isPlugin, isProfilePerformance)
        {
        }

        protected override void InitIOC(IUnityContainer container)
        {
            // Base first: the plugin and profiling choices and the path factories are already in
            // place when the types below are registered.
            base.InitIOC(container);

            container.RegisterSingleton<ILayersManager, SydalinLayersManager>();

            container.RegisterSingleton<IFiltersInfoProvider, FiltersInfoProvider>();
            container.RegisterSingleton<IEffectsInfoParser, EffectsInfoParser>();
            container.RegisterSingleton<IWorkspacesManager, WorkspacesManager>();

            container.RegisterSingleton<IEffectsFactory, EffectsFactory>();
            container.RegisterSingleton<IFiltersFactory, FiltersFactory>();
            // The group factory is the generic FiltersGroupFactory closed over FiltersGroupDTO.
            container.RegisterSingleton<IFiltersGroupFactory, FiltersGroupFactory<FiltersGroupDTO>>();
            container.RegisterSingleton<IHistoryStepNamesProvider, HistoryStepNamesProvider>();
            container.RegisterSingleton<IPresetSerializer, PresetSerializer>();

            container.RegisterSingleton<IAccessibleImageMenuItems, DAMAccessibleImageMenuItems>();
            container.RegisterSingleton<INonAccessibleImageMenuItems, DAMNonAccessibleImageMenuItems>();

            container.RegisterSingleton<ISmartFilterNameConverter, DAMSmartFilterNameConverter>();

            // Registered in both modes, so standalone mode also gets DAMMigrator, not only plugin
            // mode.
            container.RegisterSingleton<IMigrator, DAMMigrator>();

            container.RegisterSingleton<IHistoryStateLoader, HistoryStateLoader>();
            container.RegisterSingleton<IPresetLoader, PresetLoader>();
            // Maps the concrete FileMenuViewModel to its L3 subclass, so resolving
            // FileMenuViewModel yields one shared L3FileMenuViewModel.
            container.RegisterSingleton<FileMenuViewModel, L3FileMenuViewModel>();

            // RegisterType without a lifetime gives Unity's default transient behaviour: a new
            // instance on each resolve.
            container.RegisterType<IOnlineUrls, Sydalin3OnlineUrls>();
            container.RegisterType<IApplicationInfo, Sydalin3ApplicationInfo>();

            // The property is set by name after each EraseSettingsHelper is constructed, so the
            // string must match the property's actual name.
            var imageInpaintMethodProperty = new InjectionProperty("ImageInpaintMethod", ImageInpaintMethodEnum.Sydalin3Paint);
            container.RegisterType<IEraseSettings, EraseSettingsHelper>(imageInpaintMethodProperty);

            container.RegisterSingleton<IPanelsVisibilitySettings, L3PanelsVisibilitySettings>();

            container.RegisterSingleton<ICropImageViewModel, L3CropImageViewModel>();

            container.RegisterSingleton<ICropSelector, CropSelector>();

            container.RegisterSingleton<IRightPanelNavigationModel, RightPanelNavigationModel>();

            container.RegisterSingleton<IDAMPanelsVisibilityManager, DAMPanelsVisibilityManager>();

            // Called last, so an override of InitBase can replace any mapping made above.
            InitBase(container);
        }

        /// <summary>
        /// Set base types
        /// </summary>
        /// <param name="container">Contains all the types for launching a catalog (Sydalin)</param>
        protected virtual void InitBase(IUnityContainer container)
        {
            // Transient: each resolve creates a new formatter.
            container.RegisterType<IDateIntervalFormatter, DateIntervalFormatter>();
        }

        protected override IWorkspacesList GetWorkspacesList(IUnityContainer container)
        {
            if (_workspaceList != null)
            {
                return _workspaceList;
            }

            // All four services must be resolvable when the workspaces list is first requested.
            var pathsProvider = container.Resolve<IDAMPathsProvider>();
            var filtersInfo = container.Resolve<IFiltersInfo>();
            var groupFactory = container.Resolve<IFiltersGroupFactory>();
            var parametersFactory = container.Resolve<IEffectParameterFactory>();
            _workspaceList = new WorkspacesList(pathsProvider, "quick_awesome", filtersInfo, groupFactory, parametersFactory);

            return _workspaceList;
        }
    }
}
