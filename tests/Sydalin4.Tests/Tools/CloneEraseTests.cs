using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin4.MainContent.Models;
using Sydalin4.Managers;
using Unity;

namespace Sydalin4.Tests.Tools
{
    /// <summary>
    /// Clone and stamp and erase as far as they run without WPF: a stroke's points are WPF points,
    /// the services render through the image state (WPF types), and the tools' brushes draw a WPF
    /// cursor, so no stroke and no brush is made here.
    /// </summary>
    public class CloneEraseTests
    {
        /// <summary>
        /// On each module change NavigationModel takes the hand off the image for a tool that draws
        /// on it, whose own stroke handlers the image view then calls.
        /// </summary>
        [Fact]
        public void The_hand_leaves_the_image_to_the_clone_and_erase_strokes()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            using var scope = new ContainerScope();
            var events = TestProgram.NewEventAggregator();
            scope.Container.RegisterInstance(events);
            scope.Container.RegisterInstance<IAdjustmentManager>(new AdjustmentManager(null, null, events));
            var tools = scope.Container.Resolve<ToolsModel>();

            Assert.True(tools.IsDrawingTool(NavigationToViewEnum.CloneStamp));
            Assert.True(tools.IsDrawingTool(NavigationToViewEnum.Erase));
        }
    }
}
