/*
 * Code-behind of the toolbar that SetOrientationViewModel.Init creates for four applications. It
 * only loads its XAML, and Init sets its DataContext to a ToolBarSetOrientationViewModel.
 */
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Common.SetOrientation.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Common.SetOrientation.Views
{
    /// <summary>
    /// Interaction logic for ToolBarSetOrientationSydalinView.xaml
    /// </summary>
    public partial class ToolBarSetOrientationSydalinView : UserControl
    {
        public ToolBarSetOrientationSydalinView()
        {
            InitializeComponent();
        }
    }
}
