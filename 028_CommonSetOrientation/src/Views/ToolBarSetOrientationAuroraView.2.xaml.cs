/*
 * Code-behind for an alternative toolbar that only loads its XAML; SetOrientationViewModel.Init
 * creates only the Sydalin toolbar, never this one.
 */
using Common.Infrastructure.BehaviorTips.Views;
using Common.Infrastructure.Interfaces;
using Prism.Commands;
using Common.SetOrientation.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Common.Localizer.Helpers;

namespace Common.SetOrientation.Views
{
    /// <summary>
    /// Interaction logic for ToolBarSetOrientationAuroraView.xaml
    /// </summary>
    public partial class ToolBarSetOrientationAuroraView : UserControl
    {
        public ToolBarSetOrientationAuroraView()
        {
            InitializeComponent();
        }
    }
}
