/*
 * Adds the library application's registrations on top of the shared container from
 * BaseInjectionModel: operation, preset, document, texture-transform and image-load services, all
 * as singletons. The preset-list and preset-processing models depend on the performance-profiling
 * flag passed to the constructor, which swaps in logging variants. GetAppSettings supplies fixed
 * processing and UI settings. Workspaces and paths are left for a further subclass to provide.
 */
using System;
using System.Drawing;
using System.Windows.Threading;
using Common.App.Helpers;
using Common.Core.Containers.Interfaces;
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Presets;
using Common.Core.Managers;
using Common.Core.Models.Image.Coefficients;
using Common.Core.Models.Presets;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Crop.Models;
using Common.Infrastructure.ApplicationEnvironment;
using IAppSettings = Common.Infrastructure.Interfaces.IAppSettings;
using Common.LoadImage.Models;
using Common.Native.Helpers;
using Common.Native.Models;
using Common.Plugin;
using Common.Settings;
using Common.Transform.Converters;
using Common.Transform.Models;
using Common.Web.Helpers.Hardware;
using Sydalin.Core.Managers;
using Sydalin.Core.Storages;
using MiplWrapper;
using Prism.Events;
using SharpGL.WPF;
using Unity;
using Common.Infrastructure.Extensions;
using Common.Settings.Trace;
using Common.Core.Images.Base;
using Common.Files.FileSystem;
using Common.Web.Helpers;
using Common.Core.Managers.Brush;
using Common.Core.Images;
using Sydalin.Core.Documents;
using Common.PresetsList.Models;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.Logs;

namespace Common.App
{
    public abstract class LibraryInjectionModel : BaseInjectionModel
    {
        /// <summary>
        /// Both flags are fixed at construction. IsProfilePerformance is read later, when the
        /// container is built, to choose the preset model implementations.
        /// </summary>
        protected LibraryInjectionModel(System.Windows.Threading.Dispatcher dispatcher, IEventAggregator eventAggregator, IWindowHelper windowHelper, string applicationName, bool isPlugin, bool isProfilePerformance) :
            base(dispatcher, eventAggregator, windowHelper, applicationName)
        {
            IsPlugin = isPlugin;
            IsProfilePerformance = isProfilePerformance;
        }

        protected override void InitIOC(IUnityContainer container)
        {
            // The operation manager's factory: the only one the code has makes no operations, which
            // nothing asks it for.
            container.RegisterSingleton<IOperationFactory, DummyOperationManager>();
            container.RegisterSingleton<IOperationManager, OperationManager>();

            // These registrations sit before the preset managers, but Unity resolves lazily, so
            // the order of these singleton mappings does not change what is built.
            InitPerfomanceTypes(container);

            container.RegisterSingleton<FiltersPreviewCollection>();
            container.RegisterSingleton<IGroupPresetNamesCollection, SydalinGroupPresetNamesCollection>();

            container.RegisterSingleton<IPresetsManager, PresetsManager>();
            container.RegisterSingleton<IPresetsService, PresetsService>();

            container.RegisterSingleton<IDocumentManager, DocumentManager>();
            // As a singleton, one listener exists per container once anything resolves it.
            container.RegisterSingleton<DeviceNotificationListener, DeviceNotificationListener>();
            container.RegisterSingleton<MoveTextureModel, MoveTextureModel>();
            container.RegisterSingleton<ITransformModel, TransformModel>();
            container.RegisterSingleton<IMoveTexturePositionConverter, MoveTexturePositionConverter>();

            // The load manager is bound to the closed generic ILoadManager<ISydalinImageDocument>;
            // resolving another type argument is not covered here.
            container.RegisterSingleton<ILoadManager<ISydalinImageDocument>, SydalinLoadManager>();
        }

        /// <summary>
        /// Called by Unity through the base class's IAppSettings factory. Each call builds a new
        /// AppSettings, and nothing here caches it. The object initializer sets four properties
        /// after ProcessingSettings is constructed.
        /// </summary>
        protected override IAppSettings GetAppSettings(IUnityContainer container)
        {
            return new AppSettings(new ProcessingSettings(Color.FromArgb(0x212121), ".lmp", ".mplumpack", Color.FromArgb(0x454545)))
            {
                IsRawDevelopApplyInLoadImage = false,
                IsRightPanelNavigationExtended = true,
                IsBackgroundSelectionDisabled = true,
                AppIconUri = new Uri(@"pack://application:,,,/sydalin_icon.ico")
            };
        }

        private void InitPerfomanceTypes(IUnityContainer container)
        {
            // With profiling on, the WithLog variants are registered for both interfaces;
            // otherwise the plain models are. Either way each interface maps to exactly one type.
            if (IsProfilePerformance)
            {
                container.RegisterSingleton<IPresetsListModel, PresetsListModelWithLog>();
                container.RegisterSingleton<IPresetProcessingModel, PresetProcessingModelWithLog>();
            }
            else
            {
                container.RegisterSingleton<IPresetProcessingModel, PresetProcessingModel>();
                container.RegisterSingleton<IPresetsListModel, PresetsListModel>();
            }
        }

        protected readonly bool IsPlugin;
        protected readonly bool IsProfilePerformance;

        protected IPathsProvider PathsProvider;
    }
}
