/*
 * Checks that the tool, turn and mask commands refuse to run until a document is announced. It
 * then checks that the brush and crop commands move navigation to their own modules, and records
 * each change in whether the image may be turned. The document is built without a renderer, so no
 * turn or tool work runs.
 */
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Events;
using Sydalin.DAM.Core.Containers;
using Sydalin4.Managers;
using Sydalin4.MainContent.Models;
using Sydalin4.Tests.Core;
using Unity;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Tests.Tools
{
    public class EditingToolsTests
    {
        /// <summary>
        /// The tool commands as the shortcuts run them. Opening a readable image renders it, and the
        /// renderer's image state is made of WPF types, so the document is announced here as the
        /// open step announces it, without its renderer (its processing and cache unbuilt), and the
        /// turn itself does not run.
        /// </summary>
        [Fact]
        public void Tool_commands_wait_for_an_open_image_then_take_it_to_their_modules_turnable_only_outside_a_tool()
        {
            var mediators = new DAMCommandMediatorContainer();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(mediators);
            // A child of the shared container, so the adjustment manager registered here stays out
            // of other tests. The event aggregator comes from the parent's registration.
            var container = TestProgram.Container.CreateChildContainer();
            var events = container.Resolve<IEventAggregator>();
            container.RegisterInstance<IAdjustmentManager>(new AdjustmentManager(null, null, events));
            // Resolving ToolsModel is the step that joins it to the tool mediators. The instance
            // itself is not kept.
            container.Resolve<ToolsModel>();
            var tools = mediators.ToolsCommands;
            var brush = tools.Brush.ToDelegateCommand();
            var crop = tools.Crop.ToDelegateCommand();

            foreach (var mediator in new[] { tools.Brush, tools.Crop, tools.Gradient, tools.Radial, tools.Transform,
                         tools.CloneNStamp, tools.Erase, tools.ColorPicker, mediators.ImageCommands.RotateLeft,
                         mediators.ImageCommands.RotateRight, mediators.MaskCommands.InvertMask })
            {
                // With no document announced, all eleven of these commands must refuse to run.
                Assert.False(mediator.ToDelegateCommand().CanExecute());
            }

            var turnable = new List<bool>();
            // PublisherThread delivers on the publishing thread, and the kept reference holds the
            // list's Add delegate alive. Each turn-ability change is therefore recorded in order,
            // at the moment it is published.
            var rotateAbility = events.GetEvent<RotateAbilityChangeEvent>().Subscribe(turnable.Add, ThreadOption.PublisherThread, true);
            try
            {
                var document = OpenStepTests.UnrenderedDocument(new ImageStorage());
                events.GetEvent<NewDocumentCreated>().Publish(document);
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Develop);

                Assert.True(brush.CanExecute());
                brush.Execute();
                Assert.Equal(NavigationToViewEnum.Brush, NavigationManager.Instance.GetCurrentModule());
                crop.Execute();
                Assert.Equal(NavigationToViewEnum.Crop, NavigationManager.Instance.GetCurrentModule());
                // Announced, the editor, the brush, the crop.
                Assert.Equal(new[] { true, true, false, true }, turnable);

                // Once the document is unloaded, the brush command refuses to run again.
                events.GetEvent<DocumentUnloaded>().Publish();
                Assert.False(brush.CanExecute());
            }
            finally
            {
                // Unloading again and resetting navigation leaves no open document or current
                // module behind for later tests, even if an assertion failed. Those tests share
                // the mediators and NavigationManager.
                events.GetEvent<DocumentUnloaded>().Publish();
                events.GetEvent<RotateAbilityChangeEvent>().Unsubscribe(rotateAbility);
                NavigationManager.Instance.ResetNavigation();
            }
        }
    }
}
