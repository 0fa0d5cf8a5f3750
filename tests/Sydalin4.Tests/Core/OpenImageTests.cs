using System.Drawing;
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
            var container = TestProgram.Container.CreateChildContainer();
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
            container.RegisterSingleton<IPreviewImageFactory, PreviewImageFactory>();
            container.RegisterSingleton<IHistogramGeneratorFactory, HistogramGeneratorFactory>();
            return container;
        }

        [Fact]
        public void An_opened_image_gives_the_info_panel_its_size_and_file_and_a_missing_file_gives_no_image()
        {
            var loader = Container().Resolve<IImageLoader>();
            var path = Path.GetTempFileName();
            try
            {
                var image = loader.LoadImage(path, "guid", new Size(640, 480), CancellationToken.None, false);

                Assert.NotNull(image);
                var info = loader.CreateImageInfo(image, path, CancellationToken.None);
                Assert.Equal(new Size(640, 480), info.ImageSize);
                Assert.Equal(info.ImageSize, info.CurrentImageSize);
                Assert.Equal(1, info.OriginalImagesCount);
                Assert.Equal(path, info.FileInfo.FullName);
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Null(loader.LoadImage(path, "guid", new Size(640, 480), CancellationToken.None, false));
            Assert.Equal(MiplReaderErrorCode.IR_FILE_NOT_EXIST,
                loader.OpenImage(path, "guid", new Size(640, 480), CancellationToken.None, false).LoadResult);
        }

        [Fact]
        public void A_texture_that_fails_to_load_gives_no_image_and_its_progress_message_is_still_hidden()
        {
            var container = Container();
            var events = EventContainer.EventInstance.EventAggregator;
            var shown = new List<string>();
            var show = events.GetEvent<ShowProgress>().Subscribe(p => shown.Add(p.Message), ThreadOption.PublisherThread, true);
            var hide = events.GetEvent<HideProgress>().Subscribe(() => shown.Add("hidden"), ThreadOption.PublisherThread, true);
            try
            {
                var cancelled = new CancellationToken(true);

                var image = container.Resolve<ITextureLoader>().LoadImage(
                    container.Resolve<IImageReaderWrapper>(), Path.GetTempPath(), false, true, cancelled);

                Assert.Null(image);
                Assert.Equal(new[] { "Adding New Image Layer...", "hidden" }, shown);
            }
            finally
            {
                events.GetEvent<ShowProgress>().Unsubscribe(show);
                events.GetEvent<HideProgress>().Unsubscribe(hide);
            }
        }
    }
}
