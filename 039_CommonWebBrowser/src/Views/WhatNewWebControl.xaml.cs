/*
 * User control that renders an HTML string in an embedded browser and, after each main-frame load,
 * turns the page body text white.
 */
using System.Windows;
using System.Windows.Controls;
using CefSharp;

namespace Common.WebBrowser.Views;

public partial class WhatNewWebControl : UserControl
{
    #region DependencyProperties

    public static readonly DependencyProperty HtmlContentProperty =
        DependencyProperty.Register(nameof(HtmlContent), typeof(string), typeof(WhatNewWebControl),
            new PropertyMetadata(null, OnHtmlContentChanged));

    public string HtmlContent
    {
        get => (string)GetValue(HtmlContentProperty);
        set => SetValue(HtmlContentProperty, value);
    }

    #endregion

    private const string Script = "document.body.style.color = 'white';";

    public WhatNewWebControl()
    {
        InitializeComponent();
        webBrowser.FrameLoadEnd += OnFrameLoadEnd;
    }

    private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
    {
        // Child frames are skipped, so only the top document gets the color change.
        if (e.Frame.IsMain)
        {
            e.Frame.ExecuteJavaScriptAsync(Script);
        }
    }

    private static void OnHtmlContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // A null or non-string new value is ignored and the previous page stays; an empty string
        // still loads.
        if (d is WhatNewWebControl control && e.NewValue is string content && content != null)
        {
            control.webBrowser.LoadHtml(content);
        }
    }
}
