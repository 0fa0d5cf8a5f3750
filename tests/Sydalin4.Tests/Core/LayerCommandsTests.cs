using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.Core.Models.Image;
using Common.Core.Services;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin.Layers.Models;
using Sydalin4.Managers;
using Unity;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Tests.Core
{
    public class LayerCommandsTests
    {
        /// <summary>
        /// The layer commands as the right panel's buttons run them, over the layers model the main
        /// content makes at start. Opening a readable image renders it, and the renderer's image
        /// state and a layer's transform are WPF types, so the document is announced as the open
        /// step announces it, without its renderer, its layers service over the program's layers
        /// manager; what the service does names the localizer's WPF markup, so no command runs here.
        /// </summary>
        [Fact]
        public void Layer_commands_are_refused_until_an_image_is_open_and_adding_asks_its_layers_service()
        {
            var commands = new DAMCommandMediatorContainer();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            var events = TestProgram.NewEventAggregator();
            using var scope = new ContainerScope();
            scope.Container.RegisterInstance(events);
            scope.Container.Resolve<LayersModel>();
            var layers = commands.LayersCommands;
            var adding = new[] { layers.Add, layers.AddImage, layers.AddStamped };
            var all = adding.Concat(new[] { layers.MergeVisible, layers.MergeAll }).ToList();
            Assert.All(all, command => Assert.False(command.CanExecute()));

            var document = OpenStepTests.UnrenderedDocument(new ImageStorage());
            document.LayersService = new LayersService(OpenStepTests.Unbuilt<HistoryService>(), OpenStepTests.Unbuilt<L4LayersManager>());
            events.GetEvent<NewDocumentCreated>().Publish(document);
            Assert.All(all, command => Assert.True(command.CanExecute()));

            // As many layers as the layers service lets a document hold (null stands for a layer).
            document.Layers.AddRange(new ILayer[20]);
            Assert.All(adding, command => Assert.False(command.CanExecute()));
            Assert.True(layers.MergeAll.CanExecute());

            events.GetEvent<DocumentUnloaded>().Publish();
            Assert.All(all, command => Assert.False(command.CanExecute()));
        }
    }
}
