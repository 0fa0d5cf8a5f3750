using System.Reflection;
using Common.Core.Controllers;
using Common.Core.Images;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.MiplModels;
using Common.Core.Models;
using Common.Core.Models.Document;
using Common.Core.Models.Image;
using Common.Core.Services;
using Common.Infrastructure.Interfaces;
using MiplWrapper;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Core.Settings;
using Sydalin4.Tests.Core;
using Sydalin4.Tests.Web;
using Unity;

namespace Sydalin4.Tests.Catalog
{
    /// <summary>
    /// Faults of the start and of its open step: the catalog settings file and a project picked in
    /// the open dialog.
    /// </summary>
    public class StartFaultTests
    {
        /// <summary>
        /// ApplicationBase.OnStartup reads the catalog settings; a file that is no JSON gives the
        /// defaults.
        /// </summary>
        [Fact]
        public void A_catalog_settings_file_that_cannot_be_read_gives_the_defaults()
        {
            using var session = new CatalogSession();
            var file = Path.Combine(session.Folder, "Settings", "DAMSettings.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "{ not json");

            SettingsProvider.DAMSettings.Load();

            Assert.True(SettingsProvider.DAMSettings.IsFirstLaunch);
            Assert.Null(SettingsProvider.DAMSettings.LastCatalogPath);
        }

        /// <summary>
        /// A project chosen in the open dialog goes to the open step as it is, but only image files
        /// join the catalog.
        /// </summary>
        [Fact]
        public async Task A_project_opened_from_the_open_dialog_does_not_join_the_catalog()
        {
            using var session = new CatalogSession();
            var container = session.Container;
            container.RegisterType<IResultFactory, ResultFactory>();
            container.RegisterType<IConvertImageHelper, ConvertImageHelper>();
            container.RegisterType<IPreviewReader, MiplPreviewReader>();
            container.RegisterType<IImageReader, MiplImageReader>();
            container.RegisterType<IImageReaderWrapper, ImageReaderWrapper>();
            container.RegisterType<IPreviewLoader, PreviewLoader>();
            container.RegisterType<IImageLoader, ImageLoader>();
            container.RegisterSingleton<IPreviewImageFactory, PreviewImageFactory>();
            container.RegisterSingleton<IHistogramGeneratorFactory, HistogramGeneratorFactory>();
            container.RegisterInstance<ILoadManager<ISydalinImageDocument>>(new SydalinLoadManager(null, new DocumentInfoFactory(new TestAppInfo())));
            container.RegisterType<IDocumentManager, DocumentManager>();
            container.RegisterInstance(DispatchProxy.Create<IAppSettings, OpenStepTests.DefaultSettings>());
            container.RegisterInstance<IUIController>(new UIController(container.Resolve<IEventAggregator>()));
            // Reached only once a file has loaded.
            container.RegisterFactory<IDeserializeSpecific<ISydalinImageDocument>>(_ => null);
            container.RegisterFactory<IRenderManager>(_ => null);
            container.RegisterFactory<ILayersManager>(_ => null);
            container.RegisterFactory<IBrushService>(_ => null);
            await session.Resolve().InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                Path.Combine(session.Folder, "Catalog", "My.sydalin")));
            var project = Path.Combine(session.WriteFiles("work", "Edited.sydalin"), "Edited.sydalin");

            // The open step, as the container makes it, takes the file up to the renderer, which
            // is not made here (its image state is of WPF types).
            await Assert.ThrowsAsync<NullReferenceException>(() => container.Resolve<OpenImagesModel>().OpenImagesAsync(new List<string> { project }));

            var catalog = container.Resolve<IDBManager>().Catalog;
            Assert.Empty(catalog.Images);
            Assert.Empty(catalog.OpenedImageGuids);
        }
    }
}
