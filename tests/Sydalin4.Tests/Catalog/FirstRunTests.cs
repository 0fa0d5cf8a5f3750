using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin4.EducationCenter.Models;
using Sydalin4.MainContent.Models;

namespace Sydalin4.Tests.Catalog
{
    public class FirstRunTests
    {
        /// <summary>
        /// The top menu's tutorial item reaches the tutorial model through the education centre's
        /// command, and the model starts the scenario through the tutorial service. The sample image,
        /// the steps (they point at the editor's WPF controls) and the stop (it lets go of the step's
        /// control) are not reached here.
        /// </summary>
        [Fact]
        public void The_menu_starts_the_tutorial_once_while_it_runs()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            var tutorial = new TutorialService();
            var menu = new TopMenuViewModel(new FileMenuViewModel(), tutorial);
            var model = new TutorialModel(tutorial, null, null);
            var started = 0;
            model.ScenarioStarted += () => started++;

            menu.StartTutorialCommand.Execute();
            menu.StartTutorialCommand.Execute();

            Assert.Equal(1, started);
            Assert.True(menu.StopTutorialCommand.CanExecute());
        }
    }
}
