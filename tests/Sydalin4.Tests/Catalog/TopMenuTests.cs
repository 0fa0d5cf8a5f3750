using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin4.EducationCenter.Models;
using Sydalin4.MainContent.Models;

namespace Sydalin4.Tests.Catalog
{
    public class TopMenuTests
    {
        /// <summary>
        /// The menu's tutorial items, joined to the tutorial as the program joins them: the
        /// tutorial's model, made with the tutorial's view, takes the tutorial commands the menu
        /// runs. (The view and the sample image it opens are not made here, and stopping clears
        /// the step's control, a WPF type.)
        /// </summary>
        [Fact]
        public void The_menu_starts_the_tutorial_once_and_then_offers_to_stop_it()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            var tutorialService = new TutorialService();
            var topMenu = new TopMenuViewModel(new FileMenuViewModel(), tutorialService);
            var tutorial = new TutorialModel(tutorialService, null, null);
            var started = 0;
            tutorial.ScenarioStarted += () => started++;
            var changes = 0;
            topMenu.StopTutorialCommand.CanExecuteChanged += (_, _) => changes++;
            Assert.Equal((true, false), (topMenu.StartTutorialCommand.CanExecute(), topMenu.StopTutorialCommand.CanExecute()));

            topMenu.StartTutorialCommand.Execute();
            topMenu.StartTutorialCommand.Execute();

            Assert.Equal(1, started);
            Assert.Equal((false, true), (topMenu.StartTutorialCommand.CanExecute(), topMenu.StopTutorialCommand.CanExecute()));
            Assert.Equal(1, changes);
        }
    }
}
