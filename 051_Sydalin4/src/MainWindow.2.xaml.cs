/*
 * The constructor hands the view model and helper to the base window; the first-launch settings
 * set a 1250 by 700 minimum, allow resizing and center the window.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Native.Helpers;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.AppBase.Models;
using TopMenu.Utils;

namespace Sydalin4
{
    public partial class MainWindow
    {
        public MainWindow(IMainWindowViewModelBase viewModel, WindowBaseHelper windowHelper) : base(viewModel, windowHelper)
        {
            InitializeComponent();
        }

        protected override void SetFirstLaunchWindowSettings()
        {
            MinWidth = 1250;
            MinHeight = 700;

            ResizeMode = ResizeMode.CanResize;
            CenterWindowOnScreen();
        }
    }
}
