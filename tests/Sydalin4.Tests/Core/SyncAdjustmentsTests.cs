using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Storages;
using Sydalin4.Managers;
using Unity;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Tests.Core
{
    public class SyncAdjustmentsTests
    {
        /// <summary>
        /// Sync as the shortcut runs it, over the adjustment manager and the images the gallery
        /// chooses (it keeps them in DAMStorage). The open image is announced as the open step
        /// announces it, without its renderer; loading another image renders it, so the sync itself
        /// does not run here.
        /// </summary>
        [Fact]
        public void Sync_waits_for_an_open_image_and_another_image_chosen_in_the_gallery()
        {
            var commands = new DAMCommandMediatorContainer();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            var events = TestProgram.NewEventAggregator();
            using var scope = new ContainerScope();
            var gallery = new DAMStorage();
            scope.Container.RegisterInstance(gallery);
            _ = new AdjustmentManager(null, null, events);
            var sync = commands.GalleryCommands.SyncAdjustment;
            var open = new DAMImageModel { FilePath = Path.Combine(Path.GetTempPath(), "open.jpg") };
            var other = new DAMImageModel { FilePath = Path.Combine(Path.GetTempPath(), "other.jpg") };

            gallery.SelectedModels = new[] { open, other };
            Assert.False(sync.CanExecute());

            var document = OpenStepTests.UnrenderedDocument(new ImageStorage { ImageInfo = new ImageInfo { FileInfo = new FileInfo(open.FilePath) } });
            document.Name = "open.jpg";
            events.GetEvent<NewDocumentCreated>().Publish(document);
            Assert.True(sync.CanExecute());

            gallery.SelectedModels = new[] { open };
            Assert.False(sync.CanExecute());

            // A document opened from the image's project is that image too.
            document.Name = Path.ChangeExtension(open.FilePath, OpenImagesModel.ProjectExtension);
            Assert.False(sync.CanExecute());
            gallery.SelectedModels = new[] { open, other };
            Assert.True(sync.CanExecute());

            events.GetEvent<DocumentUnloaded>().Publish();
            Assert.False(sync.CanExecute());
        }
    }
}
