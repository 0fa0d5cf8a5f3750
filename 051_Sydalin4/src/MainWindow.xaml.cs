using System.Windows.Controls;
using System.Windows.Input;
using Common.Native.Helpers;
using Common.UI.Extensions;
using Common.UI.Helpers;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.AppBase.Models;
using Sydalin.DAM.AppBase.ViewModels;

namespace Sydalin4
{
    public partial class MainWindow : MainWindowBase
    {
        public MainWindow(IMainWindowViewModelBase viewModel, WindowBaseHelper windowHelper)
            : base(viewModel, windowHelper)
        {
            InitializeComponent();
        }

        private ShortcutsViewModel Shortcuts => ((IMainWindowViewModelBase)DataContext).ShortcutsViewModel;

        protected override void SetFirstLaunchWindowSettings()
        {
            // The window must be at least 1250x700, stays resizable, and starts centred on the
            // screen.
            MinWidth = 1250;
            MinHeight = 700;
            ResizeMode = System.Windows.ResizeMode.CanResize;
            CenterWindowOnScreen();        
        }

        /// <summary>
        /// The keys the shortcuts handle themselves reach them before the focused control.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e) => Shortcuts.LastKeyDownChangedCommand?.Execute(e);

        private void OnPreviewKeyUp(object sender, KeyEventArgs e) => Shortcuts.LastKeyUpChangedCommand?.Execute(e);

        /// <summary>
        /// As with the shortcuts' own keys, typing in a text box or using a menu runs no key binding.
        /// </summary>
        private void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) =>
            WindowInputBindingsExtension.SetIsInputBindingsEnabled(this, !(e.NewFocus is TextBox || e.NewFocus is MenuItem));
    }
}
