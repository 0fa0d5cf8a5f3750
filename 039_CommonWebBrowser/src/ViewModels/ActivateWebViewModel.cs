using Common.Web.Interfaces;

namespace Common.WebBrowser.ViewModels;

/// <summary>
/// The view model of the purchase and activation page.
/// </summary>
public class ActivateWebViewModel : WebViewModel
{
    public ActivateWebViewModel(IWebBrowserSettings webBrowserSettings) : base(webBrowserSettings)
    {
    }
}
