/*
 * Hosts a web control and closes the window when the control asks to close, running Close through
 * the window's dispatcher.
 */
using System.Windows;

namespace Common.WebBrowser.Views;

public partial class NewsWebWindow : Window
{
    public NewsWebWindow()
    {
        InitializeComponent();
    }

    private void WebControl_OnCloseRequested(object sender, System.EventArgs e)
    {
        Dispatcher?.Invoke(Close);
    }
}
