// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using System;
using System.Windows;
using System.Windows.Controls;
using CefSharp.JavascriptBinding;

namespace CefSharp.Wpf
{
    /// <summary>
    /// The browser control. No browser process is started: the control stays empty, pages and
    /// scripts are not loaded and the frame events are never raised.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register(nameof(Address), typeof(string), typeof(ChromiumWebBrowser));

        /// <summary>
        /// The page to show; it is kept, nothing is loaded.
        /// </summary>
        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public IContextMenuHandler MenuHandler { get; set; }

        public IRenderProcessMessageHandler RenderProcessMessageHandler { get; set; }

        public BrowserSettings BrowserSettings { get; set; }

        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public bool IsBrowserInitialized => false;

        public bool IsDisposed => false;

        public void LoadHtml(string html)
        {
        }

        public void ExecuteScriptAsync(string script)
        {
        }
    }
}
