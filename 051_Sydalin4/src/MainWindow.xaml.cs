using Common.Native.Helpers;
using Common.UI.Helpers;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.AppBase.Models;

namespace Sydalin4
{
    public partial class MainWindow : MainWindowBase
    {
        public MainWindow(IMainWindowViewModelBase viewModel, WindowBaseHelper windowHelper)
            : base(viewModel, windowHelper)
        {
            InitializeComponent();
        }

        protected override void SetFirstLaunchWindowSettings()
        {
            // The window must be at least 1250x700, stays resizable, and starts centred on the
            // screen.
            MinWidth = 1250;
            MinHeight = 700;
            ResizeMode = System.Windows.ResizeMode.CanResize;
            CenterWindowOnScreen();        
        }
    }
}
