using System.Reflection;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.AppBase.ViewModels;
using Sydalin.DAM.Core.Containers;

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
        /// The program's mediators without the panels' (their background command takes a WPF brush),
        /// as ShortcutsViewModel takes them when it is made.
        /// </summary>
        public class WithoutPanels : DispatchProxy
        {
            public ICommonCommandMediatorContainer Mediators { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                targetMethod.Name == "get_PanelsVisibilityCommands" ? null : targetMethod.Invoke(Mediators, args);
        }

        /// <summary>
        /// Shift+[ and Shift+] in the clone tool reach the clone brush's softness commands, which
        /// ToolsModel joins to its clone brush (stood in for here by the steps they take).
        /// </summary>
        [Fact]
        public void The_softness_keys_step_the_clone_brush_in_the_clone_tool()
        {
            var mediators = new DAMCommandMediatorContainer();
            var common = DispatchProxy.Create<ICommonCommandMediatorContainer, WithoutPanels>();
            ((WithoutPanels)(object)common).Mediators = mediators;
            CommandMediatorContainer.Instance.RegisterMediatorContainer(mediators);
            CommandMediatorContainer.Instance.RegisterMediatorContainer(common);
            var steps = new List<int>();
            mediators.ModesCommands.DecreaseBrushSoftnessCnS.ActionExecute = () => steps.Add(-1);
            mediators.ModesCommands.IncreaseBrushSoftnessCnS.ActionExecute = () => steps.Add(1);
            var shortcuts = new ShortcutsViewModel(TestProgram.NewEventAggregator());
            try
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.CloneStamp);
                shortcuts.DecreaseBrushSoftnessExecute();
                shortcuts.IncreaseBrushSoftnessExecute();

                Assert.Equal(new[] { -1, 1 }, steps);
            }
            finally
            {
                NavigationManager.Instance.ResetNavigation();
            }
        }
    }
}
