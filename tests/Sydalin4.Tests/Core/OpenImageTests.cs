/*
 * Checks that the texture loader returns no image when given a folder path under a token that is
 * already cancelled, and that the progress message it shows is still hidden afterwards. Container
 * builds the loader with the same open-image registrations the program uses. The test records
 * ShowProgress and HideProgress in the order they are published on the shared event aggregator,
 * then compares that sequence.
 */
using Common.Core.Images;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Core.Models;
using Common.Core.Models.Image;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.LoadImage.Models;
using MiplWrapper;
using Prism.Events;
using Unity;
using static Common.Infrastructure.Events.UIEvents;

namespace Sydalin4.Tests.Core
{
    public class OpenImageTests
    {
        /// <summary>
        /// The open-image registrations of BaseInjectionModel.InitIOC, in a child of the program's
        /// container. The app settings (WPF colours) only reach the unused histogram factory.
        /// </summary>
        private static IUnityContainer Container()
        {
            // A child container keeps these registrations out of the shared TestProgram.Container,
            // so other tests resolving from it are not affected.
            var container = TestProgram.Container.CreateChildContainer();
            // Any resolve of IAppSettings in this container yields null.
            container.RegisterFactory<IAppSettings>(_ => null);
            container.RegisterType<IResultFactory, ResultFactory>();
            container.RegisterType<IConvertImageHelper, ConvertImageHelper>();
            container.RegisterType<IPreviewReader, MiplPreviewReader>();
            container.RegisterType<IExifLoader, ExifLoader>();
            container.RegisterType<IImageReader, MiplImageReader>();
            container.RegisterType<IImageReaderWrapper, ImageReaderWrapper>();
            container.RegisterType<IMiplExifReader, MiplExifReader>();
            container.RegisterType<ITextureLoader, TextureLoader>();
            container.RegisterType<IPreviewLoader, PreviewLoader>();
            container.RegisterType<IImageLoader, ImageLoader>();
            // Registered as singletons, so every resolve within this child container shares one
            // preview image factory and one histogram generator factory.
            container.RegisterSingleton<IPreviewImageFactory, PreviewImageFactory>();
            container.RegisterSingleton<IHistogramGeneratorFactory, HistogramGeneratorFactory>();
            return container;
        }

        [Fact]
        public void A_texture_that_fails_to_load_gives_no_image_and_its_progress_message_is_still_hidden()
        {
            var container = Container();
            var events = EventContainer.EventInstance.EventAggregator;
            var shown = new List<string>();
            // The final true keeps a strong reference to the lambda, and PublisherThread runs it
            // inside Publish, so each message is recorded before the publish call returns.
            var show = events.GetEvent<ShowProgress>().Subscribe(p => shown.Add(p.Message), ThreadOption.PublisherThread, true);
            var hide = events.GetEvent<HideProgress>().Subscribe(() => shown.Add("hidden"), ThreadOption.PublisherThread, true);
            try
            {
                // Created already cancelled, so the loader receives cancellation from the start.
                var cancelled = new CancellationToken(true);

                // Path.GetTempPath() names a folder, not an image file.
                var image = container.Resolve<ITextureLoader>().LoadImage(
                    container.Resolve<IImageReaderWrapper>(), Path.GetTempPath(), false, true, cancelled);

                Assert.Null(image);
                // The message is shown first and then hidden, even though loading yields null.
                Assert.Equal(new[] { "Adding New Image Layer...", "hidden" }, shown);
            }
            finally
            {
                // The aggregator is a shared static instance, and these subscriptions hold strong
                // references, so they must be removed or later tests' publishes would keep adding
                // to this list.
                events.GetEvent<ShowProgress>().Unsubscribe(show);
                events.GetEvent<HideProgress>().Unsubscribe(hide);
            }
        }
    }
}
