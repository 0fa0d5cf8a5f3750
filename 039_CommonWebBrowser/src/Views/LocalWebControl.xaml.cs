/*
 * Chromium-based user control that shows local HTML from FileContent and exposes the DataContext's
 * web view model to page scripts. When the DataContext becomes a WebViewModel, its JavaScript
 * object container is registered under its class name. A RenderProcessMessageHandler is attached
 * to complete the binding when the page's script context appears, and unloading disposes that
 * handler. After the main frame loads, page scrolling is hidden and WebPageLoaded is raised on the
 * UI thread so host windows can show themselves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CefSharp;
using CefSharp.Wpf;
using Common.Web.Interfaces;
using Common.WebBrowser.Helpers;
using Common.WebBrowser.ViewModels;

namespace Common.WebBrowser.Views;

using Brush = System.Windows.Media.Brush;

public partial class LocalWebControl
{
    #region DependencyProperties

    public static readonly DependencyProperty BackgroundBrushProperty =
        DependencyProperty.Register(nameof(BackgroundBrush), typeof(Brush), typeof(LocalWebControl),
            new PropertyMetadata(Brushes.White));

    /// <summary>
    /// Changing this property reloads the browser with the new HTML; null or empty values leave the
    /// current page in place.
    /// </summary>
    public static readonly DependencyProperty FileContentProperty =
        DependencyProperty.Register(nameof(FileContent), typeof(string), typeof(LocalWebControl),
            new PropertyMetadata(null, OnFileContentPropertyChanged));

    public Brush BackgroundBrush
    {
        get => (Brush)GetValue(BackgroundBrushProperty);
        set => SetValue(BackgroundBrushProperty, value);
    }

    public string FileContent
    {
        get => (string)GetValue(FileContentProperty);
        set => SetValue(FileContentProperty, value);
    }

    #endregion

    private WebViewModel _viewModel;

    public LocalWebControl()
    {
        InitializeComponent();

        browser.MenuHandler = new ContextMenuHandler();

        // Requests send the translator's current culture name as Accept-Language.
        browser.BrowserSettings = new BrowserSettings()
        {
            AcceptLanguageList = Localizer.Translator.Instance.GetCurrentCulture().TextInfo.CultureName
        };

        //Always enable LayoutRounding for your WebControl's
        //For some reason it's disabled by default in WPF
        UseLayoutRounding = true;

        //Hook into DataContext property changed
        DataContextChanged += OnDataContextChanged;

        //Allow access to binded javascript objects from the local html page, doesn't
        //work for remote pages (security reasons)
        browser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;

        SubscribeEvents();

        // Disposing the handler on unload cancels any bind still waiting, and clearing it stops
        // later contexts from binding.
        Unloaded += (_, __) =>
        {
            (browser?.RenderProcessMessageHandler as IDisposable)?.Dispose();
            if (browser != null)
            {
                browser.RenderProcessMessageHandler = null;
            }
        };
    }

    private static void OnFileContentPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
    {
        if (dp is LocalWebControl wc)
        {
            wc.LoadContent();
        }
    }

    private void LoadContent()
    {
        if (!string.IsNullOrEmpty(FileContent))
        {
            browser.LoadHtml(FileContent);
        }
    }

    /// <summary>
    /// Event triggered when ViewModel is changed on the DataContext
    /// </summary>
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Changes that arrive before the browser is initialized or after it is disposed are
        // ignored, so no object is registered for them.
        if (browser == null || !browser.IsInitialized || browser.IsDisposed)
        {
            return;
        }

        // A DataContext that is not a WebViewModel clears the field and registers nothing.
        _viewModel = DataContext as WebViewModel;

        if (_viewModel == null)
        {
            return;
        }
        
        RegisterJavascriptObjectRepository(_viewModel);
    }

    private void Browser_FrameLoadEnd(object o, FrameLoadEndEventArgs args)
    {
        if (browser.IsDisposed)
        {
            return;
        }

        if (args.Frame.IsMain)
        {
            // Overflow hidden removes the page's own scrollbars inside the control.
            browser.ExecuteScriptAsync("document.body.style.overflow = 'hidden'");

            // Show content after all resource are loaded
            Dispatcher.Invoke(() => { WebPageLoaded?.Invoke(this, EventArgs.Empty); });
        }
    }

    private void RegisterJavascriptObjectRepository(WebViewModel webViewModel)
    {
        var jsObjectContainer = webViewModel.GetCefJsObjectContainer();
        var jsClassName = jsObjectContainer.JsClassName;
        // If the name is already bound, no new handler and no second registration are made.
        if (browser.JavascriptObjectRepository.IsBound(jsClassName))
        {
            return;
        }

        // This handler binds the object under the same name the next time a main-frame script
        // context is created.
        RenderProcessMessageHandler handler = new(jsClassName);
        browser.RenderProcessMessageHandler = handler;

        // avoid CefSharp auto convert PascalCase to camelCase
        // that usually mess up our default named object in js
        browser.JavascriptObjectRepository.NameConverter = null;

        browser.JavascriptObjectRepository.Register(jsClassName, jsObjectContainer.GetCefJsObject());
    }

    private void SubscribeEvents()
    {
        browser.FrameLoadEnd += Browser_FrameLoadEnd;
    }

    public event EventHandler CloseRequested;
    public event EventHandler WebPageLoaded;
}
