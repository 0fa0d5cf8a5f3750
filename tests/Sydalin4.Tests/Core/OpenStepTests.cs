using System.Reflection;
using System.Runtime.CompilerServices;
using Common.Core.Controllers;
using Common.Core.Images;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Managers.SpecialProcessing;
using Common.Core.MiplModels;
using Common.Core.Models.Document;
using Common.Core.Models.Image;
using Common.Core.Models;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Providers;
using Sydalin4.Tests.Catalog;
using Sydalin4.Tests.Web;
using Unity;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Tests.Core
{
    public class OpenStepTests
    {
        /// <summary>
        /// The app settings the program makes at start-up, every value at its default.
        /// </summary>
        public class DefaultSettings : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.ReturnType.IsValueType ? Activator.CreateInstance(method.ReturnType) : null;
        }

        /// <summary>
        /// The open step's registrations of the injection model, in the session's container, and
        /// the session's catalog opened at <paramref name="catalogFile"/>.
        /// </summary>
        internal static Task OpenStep(CatalogSession session, string catalogFile)
        {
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
            container.RegisterInstance(DispatchProxy.Create<IAppSettings, DefaultSettings>());
            container.RegisterInstance<IUIController>(new UIController(container.Resolve<IEventAggregator>()));
            // Reached only once a file has loaded.
            container.RegisterFactory<IDeserializeSpecific<ISydalinImageDocument>>(_ => null);
            container.RegisterFactory<IRenderManager>(_ => null);
            container.RegisterFactory<ILayersManager>(_ => null);
            container.RegisterFactory<IBrushService>(_ => null);
            return session.Resolve().InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                catalogFile));
        }

        internal static T Unbuilt<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

        /// <summary>
        /// A document as the open step announces it, without its renderer (its processing and cache
        /// unbuilt): opening a readable image renders it, and the renderer's image state is made of
        /// WPF types.
        /// </summary>
        internal static ImageDocument UnrenderedDocument(ImageStorage storage) =>
            new ImageDocument(Unbuilt<SimpleProcessingManager>(), Unbuilt<CacheManager>(), storage, Guid.NewGuid().ToString(), CancellationToken.None);

        /// <summary>
        /// A file the loader cannot read, opened as the tutorial and the command line open an
        /// image: no document is made, the editor is not entered and the catalog is left as it was.
        /// (Opening a readable image renders it, and the renderer's image state and settings are
        /// WPF types, so that path does not run here.)
        /// </summary>
        [Fact]
        public async Task A_missing_file_makes_no_document_and_the_editor_is_not_entered()
        {
            using var session = new CatalogSession();
            var container = session.Container;
            await OpenStep(session, Path.Combine(session.Folder, "c.sydalin"));

            var documents = new List<IImageDocument>();
            var modules = new List<NavigationToViewEnum>();
            var created = container.Resolve<IEventAggregator>().GetEvent<NewDocumentCreated>()
                .Subscribe(documents.Add, ThreadOption.PublisherThread, true);
            Action<NavigationToViewEnum> changed = modules.Add;
            NavigationManager.Instance.ChangeModule += changed;
            try
            {
                var missing = Path.Combine(session.Folder, "missing.jpg");

                await container.Resolve<OpenImagesModel>().OpenImagesAsync(new List<string> { missing });

                Assert.Empty(documents);
                Assert.Empty(modules);
                Assert.False(session.Resolve().ImagesManager.HasImages());
            }
            finally
            {
                container.Resolve<IEventAggregator>().GetEvent<NewDocumentCreated>().Unsubscribe(created);
                NavigationManager.Instance.ChangeModule -= changed;
            }
        }
    }
}
