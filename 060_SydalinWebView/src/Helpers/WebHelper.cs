/*
 * Opens in-app browser windows for a purchase page and for news, and sends other URLs to the
 * system opener. One shared WebBrowserSettings object serves both windows, so each Show method
 * overwrites the fields it needs before building a new view model. Fields a method leaves alone,
 * such as size, carry over from the previous show. Script calls from the page come back through
 * the explicit ICefJsObjectCallBack methods and go to the three actions given to the constructor.
 * The constructor also subscribes to UriRequested, so every such event opens its URI externally.
 */
using Common.Infrastructure.Common.Extensions;
using static Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Localizer;
using Common.Web.DataModels;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.WebBrowser.ViewModels;
using Common.WebBrowser.Views;
using Sydalin.WebView.Consts;
using Sydalin.WebView.DataModels;
using Sydalin.WebView.Interfaces;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;



namespace Sydalin.WebView.Helpers
{
    public class WebHelper : ICefJsObjectCallBack
    {
        protected readonly IEventAggregator _eventAggregator;
        private readonly IWebBrowserSettings _webBrowserSettings;
        private WebWindow _webWindow;
        private NewsWebWindow _newsWebWindow;
        private readonly Action<string> _onSkipPcView;
        private readonly Action<string> _onActivationResult;
        private readonly Action<string> _onClosePopup;

        private IHardwareHelper _hardwareHelper;



        private string _javascriptFunctionTemplate
        {
            get
            {
                return "{0}('{1}');";
            }
        }

        private string _jsSkip
        {
            get
            {
                return "skip";
            }
        }

        public WebHelper(IHardwareHelper hardwareHelper, string productName, Action<string> onSkipPcView, Action<string> onActivationResult, Action<string> onClosePopup)
        {
            _onSkipPcView = onSkipPcView;
            _onActivationResult = onActivationResult;
            _onClosePopup = onClosePopup;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Passing this as the callback routes page script calls to the explicit interface
            // methods below.
            _webBrowserSettings = new WebBrowserSettings(productName, this);

            _eventAggregator.GetEvent<UriRequested>().Subscribe(OnUriRequested);

            _hardwareHelper = hardwareHelper;
        }

        private void OnUriRequested(string uri)
        {
            OpenExternalUrl(uri);
        }


        internal bool IsOnline()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public void ShowPurchase(string url, List<string> urlExternal, bool isExternalPurchase)
        {
            // The external route skips the window and leaves the shared settings unchanged.
            if (isExternalPurchase)
            {
                OpenExternalUrl(url);
                return;
            }
            InitWebWindow();

            _webBrowserSettings.BrowserUri = url;
            // Resets the script list so scripts from an earlier show are not injected again.
            _webBrowserSettings.JavaScriptList = new List<string>();
            // Stores the caller's list itself, not a copy.
            _webBrowserSettings.UriListToNotifyOnRequest = urlExternal;

            WebWindow webWindow = _webWindow;
            webWindow.DataContext = (object) new ActivateWebViewModel(_webBrowserSettings);
            // ShowDialog blocks until the window closes.
            _webWindow.ShowDialog();
        }

        public async Task ShowEvderiaNewsAsync(int launchNumber)
        {
            // When offline, this is a default-constructed response; an empty result shows nothing.
            ContentResponseData data = await GetEvderiaNewsAsync(launchNumber);

            if (data.IsEmpty)
            {
                return;
            }

            InitNewsWebWindow();

            _webBrowserSettings.BrowserUri = data.Link;
            // Adds one pixel to each side; for example, 600 by 400 from the server becomes 601 by
            // 401. These sizes stay in the shared settings for later purchase windows.
            _webBrowserSettings.Width = data.Width + 1;
            _webBrowserSettings.Height = data.Height + 1;
            _webBrowserSettings.JavaScriptList = new List<string>();
            // Replaces any earlier host list with just the host of the configured site URL.
            _webBrowserSettings.HostsListToOpenInExternalBrowser = new List<string> {new Uri(UrlManager.Instance.GetUrlEvderiaCom()).Host};

            NewsWebWindow newsWebWindow = _newsWebWindow;
            newsWebWindow.DataContext = (object) new WebViewModel(_webBrowserSettings);
            _newsWebWindow.ShowDialog();

            // Analytics is sent only after the dialog closes and is not awaited.
            Analytics.SendAsync(AnalyticsEventsEnum.NewsViewed, null, "").DontAwait();
        }

        public void CloseWebWindow()
        {
            // Closing runs on the window's dispatcher thread; both null checks make this a no-op
            // when no purchase window exists.
            _webWindow?.Dispatcher.Invoke(() => { _webWindow?.Close(); });
        }

        private async Task<ContentResponseData> GetEvderiaNewsAsync(int launchNumber)
        {
            if (!IsOnline())
            {
                return new ContentResponseData();
            }

            string uri = UrlManager.Instance.GetUrlNews();
            string requestData = GetEvderiaNewsData(launchNumber);
            // The network check above runs first, so no request is sent without an available
            // interface.
            return await SpecialWebHelper.GetServerContentResultAsync(uri, requestData);
        }

        private void InitNewsWebWindow()
        {
            // Reuses the window only while it is visible, and creates a new one otherwise. A WPF
            // window that has been closed cannot be shown again.
            _newsWebWindow = _newsWebWindow == null || !_newsWebWindow.IsVisible
                ? new NewsWebWindow()
                : _newsWebWindow;
        }

        private void InitWebWindow()
        {
            _webWindow = _webWindow == null || !_webWindow.IsVisible ? new WebWindow() : _webWindow;
        }

        private string GetJavaScriptFunctionCall(string function, string parameter)
        {
            return string.Format(_javascriptFunctionTemplate, function, parameter);
        }

        private void OpenExternalUrl(string url)
        {
            UrlManager.Instance.OpenUrl(url);
        }




        /// <summary>
        /// These methods are reachable only through the interface, and each ignores a null action.
        /// </summary>
        void ICefJsObjectCallBack.SkipPcView(string param)
        {
            _onSkipPcView?.Invoke(param);
        }

        void ICefJsObjectCallBack.SetActivationResult(string param)
        {
            _onActivationResult?.Invoke(param);
        }

        void ICefJsObjectCallBack.ClosePopup(string param)
        {
            _onClosePopup?.Invoke(param);
        }

        /// <summary>
        /// Builds the news request from hardware ID, current culture name, app version, bundle ID
        /// and launch count. The bundle ID is cast to int, so it is sent as a number rather than an
        /// enum name.
        /// </summary>
        private string GetEvderiaNewsData(int launchNumber)
        {
            string userId = _hardwareHelper.GetUserHID();
            string lang = Translator.Instance.GetCurrentCulture().Name;
            string appVersion = ApplicationHelper.FullAppVersion;
            string bundleId = ((int) ApplicationHelper.AppInfo.BundleId).ToString();

            return SpecialWebHelper.BuildRequestData(new Dictionary<string, string>
            {
                { "appVersion", appVersion },
                { "bundleId", bundleId },
                { "lang", lang },
                { "launch", launchNumber.ToString() },
                { "serial", userId }
            });
        }


    }
}
