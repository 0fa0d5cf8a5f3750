/*
 * Feedback window owned by the main window and kept off the taskbar. It is shown when the embedded
 * page reports it has loaded, and it closes through its dispatcher when the page asks.
 */
using System;
using System.Windows;
using Common.Infrastructure.Logics.Loggers;

namespace Common.WebBrowser.Views;

public partial class FeedbackWebWindow
{
    public FeedbackWebWindow()
    {
        InitializeComponent();
        Owner = Application.Current.MainWindow;
        ShowInTaskbar = false;
    }

    private void WebControl_OnCloseRequested(object sender, EventArgs e)
    {
        Dispatcher?.Invoke(Close);
    }

    private void WebControl_OnWebPageLoaded(object sender, EventArgs e)
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            Show();
        });
    }
}
