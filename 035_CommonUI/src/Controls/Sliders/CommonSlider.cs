/*
 * Slider that jumps straight to a clicked point and then continues the drag from the thumb, with a
 * filled selection range and a value text box taken from its template. The mouse handlers use
 * _valueNext, which OnValueChanged keeps equal to Value and the mouse-down path sets from the
 * click position. OnApplyTemplate must run before any input, because it fetches the Track, thumb,
 * mask and text parts. It also wires the size handler that redraws the opacity mask, so only the
 * part of the selection border left of the thumb shows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Common.Infrastructure.Extensions;

namespace Common.UI.Controls.Sliders;

public class CommonSlider : Slider
{
    public static readonly DependencyProperty IsCaptionVisibleProperty = DependencyProperty.Register(nameof(IsCaptionVisible), typeof(bool), typeof(CommonSlider), new PropertyMetadata(true));

    private const double _trackThicknessHalf = 1.5;
    private const double _thumbThicknessHalf = 6.5;
    private const string _partTrack = "PART_Track";
    private const string _sliderThumbName = "SliderThumb";
    private const string _maskName = "MaskPath";
    private const string _selectionRangeBorderName = "SelectionRangeBorder";
    private const string _textBlockClipperName = "TextBlockClipper";
    private const string _valueTextBoxName = "TextBoxEffect";

    private double _valueNext;
    /// <summary>
    /// Value set by the last click on the track, compared at mouse-up; it is cleared when the thumb
    /// is released without a change.
    /// </summary>
    private double? _valueInMouseDown;
    private PathGeometry _mask;
    private Border _selectionRangeBorder;
    private TextBox _textBox;
    private GeometryDrawing _leftGeometryDrawing;
    private GeometryDrawing _rightGeometryDrawing;
    private Canvas _textBlockClipper;
    private Thumb _sliderThumb;
    private static readonly SolidColorBrush _opaqueColorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
    private static readonly SolidColorBrush _transparentColorBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

    protected Track Track { get; private set; }

    public bool IsCaptionVisible
    {
        get => (bool)GetValue(IsCaptionVisibleProperty);
        set => SetValue(IsCaptionVisibleProperty, value);
    }

    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        // A press on the thumb only captures the mouse and skips the base handler, so Slider's own
        // click handling does not run.
        if (_sliderThumb.IsMouseOver)
        {
            _sliderThumb.CaptureMouse();

            return;
        }

        Point mousePosition = Mouse.GetPosition(Track);
        // Presses beside the track are ignored, as are presses whose Y, measured from the track
        // top, is less than GetMaxTouchHeight.
        if (mousePosition.X < 0 || mousePosition.X > Track.ActualWidth || mousePosition.Y < GetMaxTouchHeight())
        {
            return;
        }

        _valueNext = Track.ValueFromPoint(e.GetPosition(Track));
        ChangeValue();

        _valueInMouseDown = _valueNext;

        // Layout is updated first so the thumb has moved to the new value before it captures the
        // mouse and carries on the drag.
        Track.UpdateLayout();
        Track.Thumb.CaptureMouse();
        base.OnPreviewMouseLeftButtonDown(e);
    }

    protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        if (_sliderThumb.IsMouseOver)
        {
            // On release over the thumb with the value unchanged since the click, the stored click
            // value is dropped and Value is left as is.
            if (IsMouseDownValueEqualsMouseUpValue())
            {
                _valueInMouseDown = null;

                return;
            }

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

    private void ChangeValue()
    {
        Value = _valueNext;
    }

    private bool IsMouseDownValueEqualsMouseUpValue()
    {
        return _valueInMouseDown.IsCloseTo(_valueNext);
    }

    protected override void OnValueChanged(double oldValue, double newValue)
    {
        // Keeps _valueNext in step with drag, keyboard and bound changes, so ChangeValue reassigns
        // the current value rather than an older one.
        _valueNext = newValue;
        base.OnValueChanged(oldValue, newValue);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        Track = GetTemplateChild(_partTrack) as Track;
        Track.DecreaseRepeatButton.SizeChanged += OnDecreaseRepeatButtonSizeChanged;
        _sliderThumb = GetTemplateChild(_sliderThumbName) as Thumb;
        _textBlockClipper = GetTemplateChild(_textBlockClipperName) as Canvas;
        _mask = GetTemplateChild(_maskName) as PathGeometry;
        _selectionRangeBorder = GetTemplateChild(_selectionRangeBorderName) as Border;
        _textBox = GetTemplateChild(_valueTextBoxName) as TextBox;

        if (_textBox is not null)
        {
            _textBox.LostFocus += OnLostFocus;
            _textBox.PreviewKeyDown += OnPreviewKeyDown;
        }

        // The two rectangles form a left-aligned, unstretched opacity mask: opaque left of the
        // thumb and transparent to its right. Their geometry is set on each size change of the
        // decrease button.
        if (_selectionRangeBorder is not null)
        {
            _leftGeometryDrawing = new GeometryDrawing { Brush = _opaqueColorBrush };
            _rightGeometryDrawing = new GeometryDrawing { Brush = _transparentColorBrush };

            var drawingGroup = new DrawingGroup();

            drawingGroup.Children.Add(_leftGeometryDrawing);
            drawingGroup.Children.Add(_rightGeometryDrawing);

            var drawingBrush = new DrawingBrush(drawingGroup);
            drawingBrush.Stretch = Stretch.None;
            drawingBrush.AlignmentX = AlignmentX.Left;
            var maskBrush = drawingBrush;

            _selectionRangeBorder.OpacityMask = maskBrush;
        }
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Enter with unparsable text restores the current value; parsable text is committed only
        // when focus is lost.
        if (e.Key == Key.Enter && !double.TryParse(_textBox.Text, out _))
        {
            _textBox.Text = Value.ToString();
        }
    }

    private double GetMaxTouchHeight()
    {
        double maxTouchHeight = 0;

        if (Track is not null && _textBlockClipper is not null)
        {
            Point slider = Track.TransformToVisual(this).Transform(new Point(0, 0));
            Point textBlock = _textBlockClipper.TransformToVisual(this).Transform(new Point(0, 0));
            // Vertical offset of the text clipper from the track top, in slider coordinates; 0
            // when either part is missing.
            maxTouchHeight = textBlock.Y - slider.Y;
        }

        return maxTouchHeight;
    }

    private void OnLostFocus(object sender, RoutedEventArgs e)
    {
        // A failed parse yields 0, which the clamp then moves into range: with Minimum 10 and
        // Maximum 50, text "abc" gives 10 and "70" gives 50.
        double.TryParse(_textBox.Text, out double valueFromTextBox);
        Value = Math.Min(Maximum, Math.Max(Minimum, valueFromTextBox));
    }

    private void OnDecreaseRepeatButtonSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The decrease button's width follows the thumb position; a width of 100 puts the mask at
        // 100 + 6.5 - 12 = 94.5.
        if (_mask is not null)
        {
            _mask.Transform = new TranslateTransform(e.NewSize.Width + _thumbThicknessHalf - 12, 0);
        }

        // Skipped until the slider has a width. The left rectangle covers 0 to the button width,
        // the right one covers the rest, and both are 3 units tall.
        if (_selectionRangeBorder is not null && ActualWidth != 0)
        {
            _leftGeometryDrawing.Geometry = new RectangleGeometry(new Rect(0d, 0d, e.NewSize.Width, _trackThicknessHalf * 2));
            _rightGeometryDrawing.Geometry = new RectangleGeometry(new Rect(e.NewSize.Width, 0d, ActualWidth - e.NewSize.Width, _trackThicknessHalf * 2));
        }
    }
}
