/*
 * Slider that reports changes through commands as well as through Value.
 * PreviewValueChangedCommand is debounced and runs after a bound Value reaches its source, and
 * ChangeValueCommand runs when the mouse is released. A Value callback copies each new value into
 * this class's own _valueNext, which both commands receive. Setting UpdateDelayMilliseconds above
 * zero creates the one-shot timer that OnUpdateValue restarts; without that timer the preview
 * command runs at once. After the template is applied, a double-click restores Default and touch
 * input is captured.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using Application = System.Windows.Application;
using Thumb = System.Windows.Controls.Primitives.Thumb;
using Timer = System.Timers.Timer;

namespace Common.UI.Controls.Sliders;

public class DelaySlider : CommonSlider
{
    public static readonly DependencyProperty UpdateDelayMillisecondsProperty;
    public static readonly DependencyProperty TimerIntervalMillisecondsProperty;
    public static readonly DependencyProperty PreviewValueChangedCommandProperty;
    public static readonly DependencyProperty ChangeValueCommandProperty;
    public static readonly DependencyProperty DefaultProperty;

    private const string _sliderThumbName = "SliderThumb";
    private const string _sliderThumbEllipseName = "EllipseThumb";

    private Timer _delayTimer;
    /// <summary>
    /// Separate from CommonSlider's private field of the same name; it is filled by the Value
    /// callback.
    /// </summary>
    private double _valueNext;
    private Thumb _sliderThumb;
    private Ellipse _sliderThumbEllipse;

    public int UpdateDelayMilliseconds
    {
        get => (int)GetValue(UpdateDelayMillisecondsProperty);
        set => SetValue(UpdateDelayMillisecondsProperty, value);
    }

    public int TimerIntervalMilliseconds
    {
        get => (int)GetValue(TimerIntervalMillisecondsProperty);
        set => SetValue(TimerIntervalMillisecondsProperty, value);
    }

    public ICommand PreviewValueChangedCommand
    {
        get => (ICommand)GetValue(PreviewValueChangedCommandProperty);
        set => SetValue(PreviewValueChangedCommandProperty, value);
    }

    public ICommand ChangeValueCommand
    {
        get => (ICommand)GetValue(ChangeValueCommandProperty);
        set => SetValue(ChangeValueCommandProperty, value);
    }

    public double Default
    {
        get => (double)GetValue(DefaultProperty);
        set => SetValue(DefaultProperty, value);
    }

    static DelaySlider()
    {
        // Only positive delays create a timer, and the timer's period comes from
        // TimerIntervalMilliseconds (100 by default) at the moment of creation.
        UpdateDelayMillisecondsProperty = DependencyProperty.Register(nameof(UpdateDelayMilliseconds), typeof(int), typeof(DelaySlider), new FrameworkPropertyMetadata(OnUpdateDelayMillisecondsChanged));
        TimerIntervalMillisecondsProperty = DependencyProperty.Register(nameof(TimerIntervalMilliseconds), typeof(int), typeof(DelaySlider), new PropertyMetadata(100));
        PreviewValueChangedCommandProperty = DependencyProperty.Register(nameof(PreviewValueChangedCommand), typeof(ICommand), typeof(DelaySlider), new UIPropertyMetadata(null));
        ChangeValueCommandProperty = DependencyProperty.Register(nameof(ChangeValueCommand), typeof(ICommand), typeof(DelaySlider), new UIPropertyMetadata(null));
        DefaultProperty = DependencyProperty.Register(nameof(Default), typeof(double), typeof(DelaySlider), new PropertyMetadata());

        DefaultStyleKeyProperty.OverrideMetadata(typeof(DelaySlider), new FrameworkPropertyMetadata(typeof(DelaySlider)));

        // Adds a change callback to Value for this type only, and the callback feeds _valueNext.
        RangeBase.ValueProperty.OverrideMetadata(typeof(DelaySlider), new FrameworkPropertyMetadata(OnValuePropertyChanged));
    }

    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        // With no thumb part, presses are ignored and CommonSlider's click-to-jump logic is
        // skipped.
        if (_sliderThumb is null)
        {
            return;
        }

        if (_sliderThumb.IsMouseOver)
        {
            _sliderThumb.CaptureMouse();
            return;
        }

        Point mousePosition = Mouse.GetPosition(Track);
        // Uses this class's threshold of minus half the thumb ellipse height, so presses up to
        // half a thumb above the track top pass; CommonSlider then applies its own check.
        if (mousePosition.X < 0 || mousePosition.X > Track.ActualWidth || mousePosition.Y < GetMaxTouchHeight())
        {
            return;
        }

        base.OnPreviewMouseLeftButtonDown(e);
    }

    /// <summary>
    /// Mouse-up never calls the base handler. ChangeValueCommand runs when the thumb is missing,
    /// when the pointer is over it, or when the release lands in the track area.
    /// </summary>
    protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        if (_sliderThumb is null)
        {
            ChangeValue();
            return;
        }

        if (_sliderThumb.IsMouseOver)
        {
            ChangeValue();

            return;
        }

        Point mousePosition = Mouse.GetPosition(Track);
        if (mousePosition.X < 0 || mousePosition.X > Track.ActualWidth || mousePosition.Y < GetMaxTouchHeight())
        {
            return;
        }

        ChangeValue();
    }

    private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not DelaySlider delaySlider)
        {
            return;
        }

        var newValue = (double)e.NewValue;
        delaySlider.UpdateNextValue(newValue);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        PreviewMouseDoubleClick += (o, e) => SetDefaultValue();
        // SourceUpdated is raised only for bindings with NotifyOnSourceUpdated set, so the preview
        // command depends on that binding option.
        SourceUpdated += OnSourceUpdated;
        PreviewTouchDown += OnPreviewTouchDown;
        PreviewTouchUp += OnPreviewTouchUp;

        _sliderThumb = GetTemplateChild(_sliderThumbName) as Thumb;
    }

    private void OnPreviewTouchUp(object sender, TouchEventArgs e)
    {
        ReleaseTouchCapture(e.TouchDevice);
        e.Handled = true;
    }

    private void OnPreviewTouchDown(object sender, TouchEventArgs e)
    {
        // Both touch handlers mark their events handled; the touch is captured to the slider on
        // contact and released when it lifts.
        e.TouchDevice.Capture(this);
        e.Handled = true;
    }

    private static void OnUpdateDelayMillisecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        int newValue = (int)e.NewValue;
        // A delay of zero or less leaves any existing timer in place.
        if (newValue > 0)
        {
            var sender = d as DelaySlider;
            sender?.CreateDelayTimer(e, sender);
        }
    }

    private void OnSourceUpdated(object sender, DataTransferEventArgs e)
    {
        if (e.Property != ValueProperty)
        {
            return;
        }

        OnUpdateValue();
    }

    private void SetDefaultValue()
    {
        Value = Default;
    }

    private void ChangeValue()
    {
        ChangeValueCommand?.Execute(_valueNext);
    }

    private void UpdateNextValue(double valueNext)
    {
        _valueNext = valueNext;
    }

    private void OnUpdateValue()
    {
        // Restarting postpones the command: with a 100 ms interval, updates at 0, 50 and 120 ms
        // produce one call at about 220 ms carrying the latest value.
        if (_delayTimer is not null)
        {
            _delayTimer.Stop();
            _delayTimer.Start();
            return;
        }

        PreviewValueChangedCommand?.Execute(_valueNext);
    }

    private void CreateDelayTimer(DependencyPropertyChangedEventArgs e, DelaySlider slider)
    {
        _delayTimer = new Timer((int)e.NewValue);
        _delayTimer.Interval = TimerIntervalMilliseconds;
        // With AutoReset off, each Start leads to a single Elapsed.
        _delayTimer.AutoReset = false;
        // Elapsed runs on a thread-pool thread, so the command is invoked through the application
        // dispatcher with the slider's latest _valueNext.
        _delayTimer.Elapsed += (sender, args) => Application.Current.Dispatcher.Invoke(() => slider.PreviewValueChangedCommand?.Execute(slider._valueNext));
    }

    private double GetMaxTouchHeight()
    {
        if (_sliderThumbEllipse is null)
        {
            // Looked up once in the thumb's template and then cached; callers have already checked
            // _sliderThumb for null.
            _sliderThumbEllipse = _sliderThumb.Template.FindName(_sliderThumbEllipseName, _sliderThumb) as Ellipse;
        }
        // The lifted operators give null when the ellipse is missing, so the threshold falls back
        // to 0; a 13-unit ellipse gives -6.5.
        double maxTouchHeight = -_sliderThumbEllipse?.ActualHeight / 2 ?? default;

        return maxTouchHeight;
    }
}
