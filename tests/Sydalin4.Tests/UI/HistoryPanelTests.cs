/*
 * Drives HistoryStepsViewModel through a HistoryManager that publishes over the shared event
 * aggregator, as the right panel uses it. Start registers a fresh mediator container and resets
 * navigation, so undo, redo, save and step requests are read from this test's commands. The tests
 * check which step is selected and when undo, redo, save and reset are allowed, as the current
 * step moves, as the module changes, and with a single step or an empty list.
 */
using Common.Core.Controllers;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.UI.Controls.History.ViewModel;
using Prism.Events;
using Sydalin.DAM.Core.Containers;
using Unity;

namespace Sydalin4.Tests.UI
{
    public class HistoryPanelTests
    {
        /// <summary>
        /// The step's Guid identifies it in HistoryStepsChanged and in current-step events.
        /// </summary>
        private static readonly HistoryStepInfo Original = new("original", "Original", null, "h0", null);
        private static readonly HistoryStepInfo Exposure = new("exposure", "Exposure", "+1", "h1", null);
        private static readonly HistoryStepInfo Crop = new("crop", "Crop", null, "h2", null);

        // Newest first, as the history service lists its steps.
        private static readonly IHistoryStepInfo[] Steps = { Crop, Exposure, Original };

        /// <summary>The panel as the right panel makes it, fed by the history manager over the program's events.</summary>
        private static (HistoryStepsViewModel Panel, HistoryManager History, ICommonCommandMediatorContainer Commands) Start()
        {
            // Both the panel and the manager use the shared aggregator from TestProgram, so the
            // manager's events reach the panel.
            var events = TestProgram.Container.Resolve<IEventAggregator>();
            var commands = new DAMCommandMediatorContainer();
            // Registered last, this container is the one that lookups return, so each test reads
            // its own commands.
            CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            // Clears any module left over from another test, since the calibration modules refuse
            // undo and redo.
            NavigationManager.Instance.ResetNavigation();
            var panel = new HistoryStepsViewModel(events, null);
            // The manager publishes through a UIController on the same events the panel listens
            // to.
            return (panel, new HistoryManager(new UIController(events), new HistoryStateLoader()), commands);
        }

        [Fact]
        public void The_current_step_is_selected_and_undo_redo_and_save_follow_its_place_in_the_list()
        {
            var (panel, history, commands) = Start();
            bool CanUndo() => commands.HistoryCommands.Undo.FunctionCanExecute();
            bool CanRedo() => commands.HistoryCommands.Redo.FunctionCanExecute();
            bool CanSave() => commands.FilesCommands.Save.FunctionCanExecute();

            // With the newest step current, undo is on, there is nothing to redo, and save is
            // allowed.
            history.HistoryStepsChanged(Steps, Crop.Guid);
            Assert.Equal(Steps, panel.HistoryStepsList);
            Assert.Same(Crop, panel.SelectedHistoryStep);
            Assert.Equal((true, false, true), (CanUndo(), CanRedo(), CanSave()));

            // A middle step allows both undo and redo.
            history.HistoryStepsChanged(Steps, Exposure.Guid);
            Assert.Same(Exposure, panel.SelectedHistoryStep);
            Assert.Equal((true, true, true), (CanUndo(), CanRedo(), CanSave()));

            // With the oldest step current, nothing can be undone and save is off.
            history.HistoryStepsChanged(Steps, Original.Guid);
            Assert.Same(Original, panel.SelectedHistoryStep);
            Assert.Equal((false, true, false), (CanUndo(), CanRedo(), CanSave()));
        }

        [Fact]
        public void Picking_a_step_asks_for_it_once_and_reset_picks_the_original()
        {
            var (panel, history, commands) = Start();
            var asked = new List<string>();
            commands.HistoryCommands.HistoryStep.ActionExecute = asked.Add;
            history.HistoryStepsChanged(Steps, Crop.Guid);

            panel.HistoryStepCommand.Execute(); // the selection came from the history: no request
            panel.SelectedHistoryStep = Exposure;
            // Only this explicit pick sends a request, carrying "exposure".
            panel.HistoryStepCommand.Execute();
            Assert.Equal(new[] { "exposure" }, asked);

            Assert.True(panel.ResetHistoryCommand.CanExecute());
            panel.ResetHistoryCommand.Execute();
            Assert.Same(Original, panel.SelectedHistoryStep);
            // Reset selects Original and is then disabled, because Original is already current.
            Assert.False(panel.ResetHistoryCommand.CanExecute());
        }

        [Fact]
        public void Undo_and_redo_are_refused_on_the_calibration_screens_and_with_a_single_step()
        {
            var (panel, history, commands) = Start();
            try
            {
                history.HistoryStepsChanged(Steps, Exposure.Guid);
                Assert.True(panel.HistoryCommandCanExecute());

                // Each of these four modules turns off undo, redo and the panel's history command.
                foreach (var module in new[] { NavigationToViewEnum.Calibration, NavigationToViewEnum.CalibrationWorkFlow,
                             NavigationToViewEnum.AttenuationMeasurement, NavigationToViewEnum.EchoMonitoringView })
                {
                    NavigationManager.Instance.NavigateToModule(module);
                    Assert.False(commands.HistoryCommands.Undo.FunctionCanExecute());
                    Assert.False(commands.HistoryCommands.Redo.FunctionCanExecute());
                    Assert.False(panel.HistoryCommandCanExecute());
                }

                // Returning to Develop allows undo again.
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Develop);
                Assert.True(commands.HistoryCommands.Undo.FunctionCanExecute());

                // With a single step there is nothing to undo or redo.
                history.HistoryStepsChanged(new IHistoryStepInfo[] { Original }, Original.Guid);
                Assert.False(panel.HistoryCommandCanExecute());
                Assert.False(commands.HistoryCommands.Undo.FunctionCanExecute());
                Assert.False(commands.HistoryCommands.Redo.FunctionCanExecute());
            }
            finally
            {
                NavigationManager.Instance.ResetNavigation();
            }
        }

        [Fact]
        public void A_step_before_any_list_and_an_empty_list_leave_nothing_selected_and_reset_off()
        {
            var (panel, history, _) = Start();
            // A second UIController on the same aggregator sends a current-step event with no list
            // behind it.
            var ui = new UIController(TestProgram.Container.Resolve<IEventAggregator>());

            ui.HistoryCurrentStepChanged(Crop.Guid);
            // Crop is not in any list yet, so nothing is selected.
            Assert.Null(panel.SelectedHistoryStep);

            // An empty list with a null current step leaves nothing to select or reset to.
            history.HistoryStepsChanged(new IHistoryStepInfo[0], null);
            Assert.Null(panel.SelectedHistoryStep);
            Assert.False(panel.ResetHistoryCommand.CanExecute());
        }
    }
}
