/*
 * Commands that each switch to one tool module: Brush, Crop, Gradient, Move or Radial. Each
 * Execute navigates to its own module. Each CanExecute applies the base rule, so these commands
 * are enabled only from a listed image module other than their own.
 */
using System.Linq;
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class BrushNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Brush);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Brush);
        }
    }

    public class CropNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Crop);
        }

        public override bool CanExecute()
        {
            var canNavigate = CanNavigateToModule(NavigationToViewEnum.Crop);
            // Crop is also disabled when any command-line argument contains "photoshop"; the test
            // is a case-sensitive substring match, so the text can appear anywhere in an argument.
            var isPhotoshopPlugin = System.Environment.GetCommandLineArgs().Any(a => a.Contains("photoshop"));
            return canNavigate && !isPhotoshopPlugin;
        }
    }

    public class GradientNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Gradient);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Gradient);
        }
    }

    public class MoveNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Move);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Move);
        }
    }

    public class RadialNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Radial);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Radial);
        }
    }
}
