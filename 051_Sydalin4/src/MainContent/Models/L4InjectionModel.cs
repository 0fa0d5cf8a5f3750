using System.Windows.Threading;
using Common.Core.Containers.Interfaces;
using Common.Core.Containers.Models;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.ImageView;
using Common.Core.Interfaces.Presets;
using Common.Core.Managers;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Core.Models.Presets;
using Common.Core.Processing.RenderSettings;
using Common.Core.Storages;
using Common.Crop.ViewModels;
using Common.ExportDialog;
using Common.GLImageView.ViewModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Consts;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Loggers;
using IAdjustmentManager = Common.Infrastructure.Interfaces.Managers.IAdjustmentManager;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Models;
using Common.PresetsList.ViewModels;
using Common.Sharing.Models;
using Common.Web.Extensions;
using Common.Web.Helpers;
using Common.Login.Models;
using Common.Web.DataModels;
using Common.Web.Licensing;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.Core.Managers;
using Sydalin.Core.Providers;
using Sydalin.DAM.AppBase;
using Sydalin.DAM.AppBase.ViewModels;
using Sydalin.DAM.CatalogWasNotFoundDialog;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Migration;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Services;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin.DAM.Info.ViewModels;
using Sydalin.DAM.Search.ViewModels;
using Sydalin4.Gallery.ViewModels;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.Models;
using Sydalin.Layers.Models;
using Sydalin.RightPanel.ViewModels;
using Sydalin4.Managers;
using Sydalin4.Models;
using Sydalin4.TopToolBar.ViewModels;
using MiplWrapper;
using Unity;
using Unity.Injection;
using BatchNavigationModel = Common.BatchProcessing.Models.NavigationModel;
using GLImageViewControl = Common.GLImageView.Views.GLImageView;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// The container of this program: the catalog, menu, navigation and identity types on top of
    /// the shared registrations.
    /// </summary>
    public class L4InjectionModel : AppInjectionModel
    {
        private IWorkspacesList _workspaceList;

        public L4InjectionModel(Dispatcher dispatcher, IEventAggregator eventAggregator,
                                IWindowHelper windowHelper, string applicationName,
                                bool isPlugin, bool isProfilePerformance)
            : base(dispatcher, eventAggregator, windowHelper, applicationName, isPlugin, isProfilePerformance)
        {
        }

        protected override void InitIOC(IUnityContainer container)
        {
            base.InitIOC(container);

            container.RegisterSingleton<IMigrator, DAMMigrator>();

            container.RegisterFactory<IDAMSettings>(_ => SettingsProvider.DAMSettings);
            container.RegisterSingleton<ICatalogDialog, CatalogDialog>();
            container.RegisterType<IOnlineUrls, Sydalin4OnlineUrls>();
            container.RegisterType<IApplicationInfo, Sydalin4ApplicationInfo>();
            container.RegisterSingleton<UserData>();
            container.RegisterSingleton<ILicenseChecker, LicenseChecker>();
            container.RegisterSingleton<IAccountManager, AccountManager>();

            container.RegisterSingleton<ILayersManager, L4LayersManager>();
            container.RegisterSingleton<IImageViewModel, GLImageViewModel>();

            container.RegisterSingleton<GalleryManager>();
            container.RegisterSingleton<BlackListManager>();
            container.RegisterSingleton<DAMContainer>();

            container.RegisterSingleton<FileMenuViewModel>();
            container.RegisterSingleton<TopMenuViewModel>();
            container.RegisterSingleton<ShortcutsViewModel>();
            container.RegisterFactory<IShortcutsViewModel>(c => c.Resolve<ShortcutsViewModel>());
            container.RegisterSingleton<ITopToolbarViewModel, TopToolbarViewModel>();
            container.RegisterSingleton<ITutorialService, TutorialService>();
            container.RegisterSingleton<INavigationModel, NavigationModel>();
            container.RegisterSingleton<IRightPanelNavigationModel, RightPanelNavigationModel>();

            container.RegisterSingleton<IFiltersInfoProvider, FiltersInfoProvider>();
            container.RegisterSingleton<IEffectsInfoParser, EffectsInfoParser>();
            container.RegisterSingleton<IFiltersGroupFactory, FiltersGroupFactory<FiltersGroupDTO>>();
            container.RegisterSingleton<IHistoryStepNamesProvider, HistoryStepNamesProvider>();
            container.RegisterSingleton<IPresetSerializer, PresetSerializer>();
            container.RegisterSingleton<IHistoryStateLoader, HistoryStateLoader>();
            container.RegisterSingleton<IPresetLoader, PresetLoader>();
            container.RegisterSingleton<ICacheManager, CacheManager>();
            container.RegisterSingleton<ICropImageViewModel, CropImageViewModel>();

            container.RegisterSingleton<ISearchManager, SearchManager>();
            container.RegisterSingleton<IPreviewManager, PreviewManager>();
            container.RegisterSingleton<DAMStorage>();
            container.RegisterSingleton<PreviewPredictionService>();
            container.RegisterSingleton<CatalogOperationsManager>();

            container.RegisterSingleton<IMSStoreHelper, MSStoreHelper>();
            container.RegisterSingleton<IGenOptionsLoader, GenOptionsLoader>();
            container.RegisterSingleton<IAnalyticsLogger, AnalyticsLogger>();
            container.RegisterWeb();

            container.RegisterSingleton<IAdjustmentManager, AdjustmentManager>();
            container.RegisterSingleton<IImageComposerStorage, ImageComposerStorage>();
            // The looks list and the view that shows it share one view model.
            container.RegisterSingleton<PresetsListViewModel>();
            container.RegisterSingleton<BatchNavigationModel>();
            container.RegisterSingleton<IDeviceModel, DeviceModel>();
            // The right panel (059): its view model sets the panel commands' handlers, so there is one.
            container.RegisterSingleton<RightPanelViewModel>();
            container.RegisterSingleton<LayersModel>();
            container.RegisterType<IFiltersFactory, FiltersFactory>();
            container.RegisterType<IEffectsFactory, EffectsFactory>();

            // The open step and what it gives each document.
            container.RegisterSingleton<SydalinOpenManager>();
            container.RegisterSingleton<OpenImagesModel>();
            container.RegisterType<IDeserializeSpecific<ISydalinImageDocument>, SydalinDeserializeSpecific>();
            container.RegisterSingleton<IWorkspacesManager, WorkspacesManager>();
            container.RegisterType<IEraseSettings, EraseSettingsHelper>(new InjectionProperty("ImageInpaintMethod", ImageInpaintMethodEnum.Sydalin3Paint));

            // The editing tools; the editor and the tools drawing over it share one image view.
            container.RegisterSingleton<ToolsModel>();
            container.RegisterSingleton<GLImageViewControl>();
            // The gallery, the search and the info panel answer commands: one of each.
            container.RegisterSingleton<GalleryViewModel>();
            container.RegisterSingleton<SearchViewModel>();
            container.RegisterSingleton<ExifInfoViewModel>();
            container.RegisterSingleton<IExportDialog, ExportDialog>();
            container.RegisterSingleton<DocumentFilesManager>();
        }

        /// <summary>
        /// Cached after the first call, which also loads the filter descriptions.
        /// </summary>
        protected override IWorkspacesList GetWorkspacesList(IUnityContainer container)
        {
            if (_workspaceList != null)
            {
                return _workspaceList;
            }

            var pathsProvider = container.Resolve<IDAMPathsProvider>();
            var filtersInfo = container.Resolve<IFiltersInfo>();
            // The workspaces look their filters up by name, so the filter descriptions are read first.
            filtersInfo.Load();
            var groupFactory = container.Resolve<IFiltersGroupFactory>();
            var parametersFactory = container.Resolve<IEffectParameterFactory>();
            _workspaceList = new WorkspacesList(pathsProvider, "quick_awesome", filtersInfo, groupFactory, parametersFactory);

            return _workspaceList;
        }
    }
}
