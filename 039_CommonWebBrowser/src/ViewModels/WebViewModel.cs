using System;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.MVVM;
using Common.Web.Interfaces;

namespace Common.WebBrowser.ViewModels;

/// <summary>
/// Base view model of a browser view: the page settings, the size the page reports and the
/// scripts the page is asked to run. The browser size starts at the settings' size.
/// </summary>
public class WebViewModel : ObservableItem
{
    private readonly IWebBrowserSettings _webBrowserSettings;
    private int _browserWidth;
    private int _browserHeight;
    private bool _hasSize;

    public Action<string> AssetDownloadFinished;
    public Action<string> AssetDownloadFailed;

    /// <summary>
    /// Raised with a script the view's browser should run in the page.
    /// </summary>
    public event EventHandler<string> ScriptExecutionRequested;

    public WebViewModel(IWebBrowserSettings webBrowserSettings)
        : this(webBrowserSettings, null, null, null)
    {
    }

    public WebViewModel(IWebBrowserSettings webBrowserSettings, ISpecialWebHelper specialWebHelper,
        IInternetConnectionMonitor connectionMonitor, IDispatcher dispatcher, string data = null, string token = null)
    {
        _webBrowserSettings = webBrowserSettings;
        Dispatcher = dispatcher;
        BrowserWidth = webBrowserSettings.Width;
        BrowserHeight = webBrowserSettings.Height;
    }

    protected IDispatcher Dispatcher { get; }

    /// <summary>
    /// The page the view's browser shows, as the settings name it.
    /// </summary>
    public string BrowserUri => _webBrowserSettings.BrowserUri;

    public int BrowserWidth
    {
        get => _browserWidth;
        set => SetProperty(ref _browserWidth, value);
    }

    public int BrowserHeight
    {
        get => _browserHeight;
        set => SetProperty(ref _browserHeight, value);
    }

    public bool HasSize
    {
        get => _hasSize;
        set => SetProperty(ref _hasSize, value);
    }

    public ICefJsObjectContainer GetCefJsObjectContainer()
    {
        return _webBrowserSettings.CefJsObjectContainer;
    }

    /// <summary>
    /// Takes the size the page reports. Without a dispatcher it is set on the calling thread.
    /// </summary>
    public virtual void SetBrowserSize(int width, int height)
    {
        void SetSize()
        {
            BrowserWidth = width;
            BrowserHeight = height;
            HasSize = width > 0 && height > 0;
        }

        if (Dispatcher != null)
        {
            Dispatcher.Invoke(SetSize);
        }
        else
        {
            SetSize();
        }
    }

    protected void RaiseScriptExecutionRequested(string script)
    {
        ScriptExecutionRequested?.Invoke(this, script);
    }
}
