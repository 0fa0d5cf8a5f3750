using System.Runtime.CompilerServices;
using Common.Core.Containers.Models;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Managers.SpecialProcessing;
using Common.Core.Models.Image;
using Common.ExportDialog;
using Common.Files.FileSystem;
using Common.Infrastructure.Mediators;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Providers;
using Sydalin4.Managers;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Tests.Core
{
    public class FailedSaveTests
    {
        [Fact]
        public void A_save_into_a_folder_that_is_gone_writes_nothing_and_is_announced_with_its_document()
        {
            var project = Path.Combine(Path.GetTempPath(), "gone-" + Guid.NewGuid().ToString("N"), "trip.sydalin");
            var cache = new CacheManager(new DAMPathsProvider("Sydalin4"), new FiltersPreviewCollection(), new FileSystemApi());
            // Opened from that project, so the document is named after its full path.
            var processing = (SimpleProcessingManager)RuntimeHelpers.GetUninitializedObject(typeof(SimpleProcessingManager));
            var document = new ImageDocument(processing, cache, new ImageStorage(), Guid.NewGuid().ToString(), CancellationToken.None) { Name = project };
            var commands = new DAMCommandMediatorContainer();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            // Its own aggregator: the manager stays subscribed after the test.
            var events = TestProgram.NewEventAggregator();
            new DocumentFilesManager(new DocumentManager(), new ExportDialog(), events);
            var failed = new List<IImageDocument>();
            events.GetEvent<DocumentSaveFailed>().Subscribe(failed.Add, true);

            events.GetEvent<NewDocumentCreated>().Publish(document);
            commands.FilesCommands.Save.Execute();

            Assert.Same(document, Assert.Single(failed));
            Assert.False(File.Exists(project));
            cache.Dispose();
        }
    }
}
