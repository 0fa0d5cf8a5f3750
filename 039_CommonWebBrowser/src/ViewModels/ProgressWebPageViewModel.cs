/*
 * View model that drives a progress page by asking the base to run named page functions; the
 * loaded page must define downloadAssetEnd and showNextStep for these calls to work.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Web.Interfaces;

namespace Common.WebBrowser.ViewModels;

public class ProgressWebPageViewModel : WebViewModel
{
    public ProgressWebPageViewModel(IWebBrowserSettings webBrowserSettings, ISpecialWebHelper specialWebHelper, IInternetConnectionMonitor connectionMonitor, IDispatcher dispatcher) : base(webBrowserSettings, specialWebHelper, connectionMonitor, dispatcher)
    {
    }

    public void UpdateExportingProgress()
    {
        RaiseScriptExecutionRequested("downloadAssetEnd()");
    }
    
    public void GoToNextStep()
    {
        RaiseScriptExecutionRequested("showNextStep()");
    }
}
