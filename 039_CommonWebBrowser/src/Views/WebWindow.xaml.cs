/*
 * WPF window code-behind that closes the window when its close-request handler fires.
 */
using System.Windows;

namespace Common.WebBrowser.Views
{
    public partial class WebWindow : Window
    {
        public WebWindow()
        {
            InitializeComponent();
        }

        private void WebControl_OnCloseRequested(object sender, System.EventArgs e)
        {
            // Invoke runs Close on the window's own dispatcher thread, whichever thread raised the
            // event.
            Dispatcher?.Invoke(Close);
        }
    }
}
