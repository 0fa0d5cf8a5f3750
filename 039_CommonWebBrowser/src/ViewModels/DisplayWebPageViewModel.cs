/*
 * View model for a modal web page window whose close command announces the close through the
 * app-wide event aggregator before it shuts the window.
 */
using System.Windows;
using Prism.Commands;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using static Common.Infrastructure.Events.WebEvents;
using Common.Web.Interfaces;

namespace Common.WebBrowser.ViewModels;

public class DisplayWebPageViewModel : WebViewModel
{
    private DelegateCommand<Window> _closeCommand;
    public DelegateCommand<Window> CloseCommand => _closeCommand ??= new DelegateCommand<Window>(CloseCommandExecute);
    public string HeaderBackground => "#0F0F0F";

    /// <summary>
    /// No data string is passed to the base; the token goes through as its last argument.
    /// </summary>
    public DisplayWebPageViewModel(IWebBrowserSettings webBrowserSettings, ISpecialWebHelper specialWebHelper, IInternetConnectionMonitor connectionMonitor, IDispatcher dispatcher,
        string token) : base(webBrowserSettings, specialWebHelper, connectionMonitor, dispatcher, null, token)
    {
    }

    private void CloseCommandExecute(Window window)
    {
        // Publishing first lets listeners react even when the window passed in is null and nothing
        // gets closed.
        EventContainer.EventInstance.EventAggregator.GetEvent<ModalWebWindowClosed>().Publish();
        CloseWindow(window);
    }

    private static void CloseWindow(Window window)
    {
        window?.Close();
    }
}
