/*
 * Shows a translated zoom percentage whenever Scale or ZoomMode changes, and hides it after a few
 * seconds with no further change. Both change callbacks call ShowZoomInfo, which refreshes
 * ZoomInfoText. If the text is already shown it restarts the countdown; otherwise it shows the
 * text and starts a one-second DispatcherTimer. The timer and ShowZoomInfo share _countTick.
 */
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.ImageView.UserControls;

/// <summary>
/// Логика взаимодействия для ZoomInfo.xaml
/// </summary>
public partial class ZoomInfo : UserControl
{
    /// <summary>
    /// Counts the seconds since the last change; ShowZoomInfo and StartTimer reset it, and the
    /// timer increments it.
    /// </summary>
    private int _countTick;
    private const int MaxTick = 3;

    public static readonly DependencyProperty ZoomModeProperty =
        DependencyProperty.Register("ZoomMode", typeof(ZoomModeEnum), typeof(ZoomInfo),
            new UIPropertyMetadata(default(ZoomModeEnum), OnZoomModePropertyChanged));

    public ZoomModeEnum ZoomMode
    {
        get => (ZoomModeEnum)GetValue(ZoomModeProperty);
        set => SetValue(ZoomModeProperty, value);
    }

    public static readonly DependencyProperty ScaleProperty =
        DependencyProperty.Register("Scale", typeof(double), typeof(ZoomInfo),
            new UIPropertyMetadata(0.0, OnScalePropertyChanged));

    public double Scale
    {
        get => (double)GetValue(ScaleProperty);
        set => SetValue(ScaleProperty, value);
    }

    public static readonly DependencyProperty ZoomInfoTextProperty =
        DependencyProperty.Register("ZoomInfoText", typeof(string), typeof(ZoomInfo),
            new UIPropertyMetadata(string.Empty));

    public string ZoomInfoText
    {
        get => (string)GetValue(ZoomInfoTextProperty);
        set => SetValue(ZoomInfoTextProperty, value);
    }

    public static readonly DependencyProperty IsVisibleZoomInfoProperty =
        DependencyProperty.Register("IsVisibleZoomInfo", typeof(bool), typeof(ZoomInfo),
            new UIPropertyMetadata(false));

    public bool IsVisibleZoomInfo
    {
        get => (bool)GetValue(IsVisibleZoomInfoProperty);
        set => SetValue(IsVisibleZoomInfoProperty, value);
    }

    public ZoomInfo()
    {
        InitializeComponent();
    }

    private static void OnScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var zoomInfo = d as ZoomInfo;
        zoomInfo?.ShowZoomInfo();
    }

    private static void OnZoomModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var zoomInfo = d as ZoomInfo;
        zoomInfo?.ShowZoomInfo();
    }

    private void ShowZoomInfo()
    {
        // The int cast truncates, so a Scale of 1.256 shows as 125. SetCurrentValue keeps any
        // binding on the property instead of replacing it as SetValue would.
        SetCurrentValue(ZoomInfoTextProperty,
            string.Format(TranslatorExtension.Translate("Zoom: {0} %"),
                (int)(Scale * 100)));

        if (IsVisibleZoomInfo)
        {
            // While the text is shown, resetting the count postpones hiding and reuses the running
            // timer rather than starting another one.
            _countTick = 0;
        }
        else
        {
            SetCurrentValue(IsVisibleZoomInfoProperty, true);
            StartTimer();
        }
    }

    private void StartTimer()
    {
        _countTick = 0;

        // A DispatcherTimer ticks on the UI thread, so the Tick handler may set dependency
        // properties directly.
        var timer = new DispatcherTimer(DispatcherPriority.Render)
        {
            Interval = TimeSpan.FromSeconds(1)
        };

        timer.Tick += (sender, args) =>
        {
            _countTick++;

            // Ticks 1 to 3 pass without effect, and the fourth tick exceeds MaxTick, so the text
            // hides about four seconds after the last change.
            if (_countTick > MaxTick)
            {
                (sender as DispatcherTimer)!.Stop();
                SetCurrentValue(IsVisibleZoomInfoProperty, false);
            }
        };

        timer.Start();
    }
}
