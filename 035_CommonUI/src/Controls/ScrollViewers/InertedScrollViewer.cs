#nullable enable

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Common.UI.Controls.ScrollViewers
{
    /// <summary>
    /// Glides to a target offset on wheel input by easing a smoothed offset toward it once per
    /// rendered frame. Scroll bars are shown only while the pointer is over the control.
    /// </summary>
    public class InertedScrollViewer : System.Windows.Controls.ScrollViewer
    {
        private const string PartVerticalScrollBar = "PART_VerticalScrollBar";
        private const string PartHorizontalScrollBar = "PART_HorizontalScrollBar";
        private const string FadeRect = "rect";

        public static readonly DependencyProperty ScrollBarMarginProperty =
            DependencyProperty.Register("ScrollBarMargin", typeof(Thickness), typeof(InertedScrollViewer),
                new PropertyMetadata(new Thickness(0d)));

        public static readonly DependencyProperty IsFadeVisibleProperty =
            DependencyProperty.Register("IsFadeVisible", typeof(bool), typeof(InertedScrollViewer),
                new PropertyMetadata(false));

        #region Private Static Fields

        /// <summary>
        /// Shared by every instance so that only one viewer at a time treats its scroll bars as
        /// shown. Whichever viewer the pointer last entered or moved over owns it.
        /// </summary>
        private static System.Windows.Controls.ScrollViewer? _capturedScrollViewer;

        #endregion

        #region Private Fields

        private System.Windows.Controls.Primitives.ScrollBar? _partVerticalScrollBar;
        private System.Windows.Controls.Primitives.ScrollBar? _partHorizontalScrollBar;
        private Rectangle? _fadeRect;

        private double _totalDelta;
        private double _smoothTotalDelta;
        private bool _isRunning;
        private bool _isVerticalScrollingEnabled;
        private bool _isInertiaVerticalScrollingEnabled;
        private bool _isHorizontalScrollingEnabled;
        private bool _isInertiaHorizontalScrollingEnabled;

        #endregion

        /// <summary>
        /// 인텔리센스 창에 Dock Window 모드 AutoHide를 적용할 때, AutoScrollHide를 제어하기 위한 Event Handler
        /// </summary>
        public Action? AutoScrollFinished { get; set; }

        /// <summary>
        /// 스크롤 중일 경우 항상 보일 수 있도록 처리하기 위한 플래그
        /// </summary>
        public bool IsRunning => _isRunning;

        /// <summary>
        /// 기존 스크롤 바를 항상 보일 수 있도록 처리하기 위한 Margin
        /// </summary>
        public Thickness ScrollBarMargin
        {
            get => (Thickness)GetValue(ScrollBarMarginProperty);
            set => SetValue(ScrollBarMarginProperty, value);
        }

        /// <summary>
        /// 우측 하단 fade box의 visibility 유무
        /// </summary>
        public bool IsFadeVisible
        {
            get => (bool)GetValue(IsFadeVisibleProperty);
            set => SetValue(IsFadeVisibleProperty, value);
        }

        /// <summary>
        /// 인텔리센스 Drop Down 여부
        /// </summary>
        public bool IsDropDown { get; set; } = false;

        /// <summary>
        /// 인텔리센스의 속도를 제어하기 위한 비율 값
        /// </summary>
        public double InertiaRatio { get; set; } = 8.0;

        /// <summary>
        /// 인텔리센스의 탐색 속도를 제어하기 위한 비율 값
        /// </summary>
        public double SpeedRatio { get; set; } = 1.0;

        public InertedScrollViewer()
        {

        }

        /// <summary>
        /// Template Part 처리
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            SetTemplateParts();
        }

        /// <summary>
        /// Template part에 scrollbar를 import 처리
        /// </summary>
        private void SetTemplateParts()
        {
            if (Template.FindName(PartVerticalScrollBar, this) is System.Windows.Controls.Primitives.ScrollBar verticalScrollBar)
                _partVerticalScrollBar = verticalScrollBar;

            if (Template.FindName(PartHorizontalScrollBar, this) is System.Windows.Controls.Primitives.ScrollBar horizontalScrollBar)
                _partHorizontalScrollBar = horizontalScrollBar;

            if (Template.FindName(FadeRect, this) is Rectangle fadeRect)
                _fadeRect = fadeRect;
        }

        /// <summary>
        /// 우측하단 박스 Drag 시, scroll viewer가 함께 늘어나는 현상 방지
        /// </summary>
        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.OriginalSource is FixedScrollViewer)
                e.Handled = true;
        }

        /// <summary>
        /// 마우스 커서가 들어가는 경우 이전에 Capture 되어있는 Scroll Viewer ScrollBar를 원상복귀 처리,
        /// 새로운 Scroll Viewer를 Capture 처리
        /// </summary>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (_capturedScrollViewer == null)
            {
                ShowHiddenScrollBars();
                _capturedScrollViewer = this;
            }
            else if (_capturedScrollViewer != this)
                _capturedScrollViewer = null;
        }

        /// <summary>
        /// Hidden된 ScrollBar 보이기 처리
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_capturedScrollViewer != this && _capturedScrollViewer != null)
                HideVisibleScrollBars();
            else
            {
                ShowHiddenScrollBars();
                _capturedScrollViewer = this;
            }
        }

        /// <summary>
        /// mouse leave 처리, dropdown인 경우 제외
        /// </summary>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // A drop-down keeps its bars and its claim on the shared slot after the pointer
            // leaves.
            if (!IsDropDown)
            {
                HideVisibleScrollBars();
                _capturedScrollViewer = null;
            }
        }

        /// <summary>
        /// 스크롤 영역이 보이도록 처리
        /// </summary>
        public void ScrollToVerticalOffset(double offset)
        {
            // Shows the bars so that HandleDelta sees a Visible bar, seeds the target from the
            // current offset, then moves by the difference, divided by SpeedRatio to cancel the
            // scaling in HandleDelta. Example: at target 100, asking for 300 adds a delta of
            // 100 - 300 = -200, so the target becomes 300.
            ShowHiddenScrollBars();
            HandleDelta(0d);
            HandleDelta((_totalDelta - offset) / SpeedRatio);
            HideVisibleScrollBars();
        }

        /// <summary>
        /// 최대 높이를 넘는 offset 변경에 대한 exception 처리, fadeRect visibility 처리
        /// </summary>
        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            // While the render loop is driving the offset, clamping and fade updates are skipped.
            // This stops them fighting the animated values every frame.
            if (_isRunning)
            {
                base.OnScrollChanged(e);
                return;
            }

            if (VerticalOffset > ScrollableHeight)
                base.ScrollToVerticalOffset(ScrollableHeight);

            base.OnScrollChanged(e);

            if (IsFadeVisible)
            {
                Visibility visibility;
                // During a thumb drag, _totalDelta is stale, so the live offset decides whether
                // the bottom is reached. Otherwise the wheel target is used, so the fade hides as
                // soon as the glide is headed for the end.
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                    visibility = Math.Abs(VerticalOffset + ViewportHeight - ExtentHeight) < 0.01
                                                    ? Visibility.Hidden : Visibility.Visible;
                else
                    visibility = _totalDelta >= ExtentHeight - ViewportHeight ? Visibility.Hidden : Visibility.Visible;

                // _fadeRect is only found if the template names an element "rect". IsFadeVisible
                // assumes that element is there.
                if (_fadeRect!.Visibility != visibility)
                    _fadeRect.Visibility = visibility;
            }
        }

        /// <summary>
        /// Scroll mode에 따라 Hidden 상태의 ScrollBar를 보이도록 처리
        /// </summary>
        private void ShowHiddenScrollBars()
        {
            // Only one axis is toggled per call, with vertical first. That mirrors
            // HideVisibleScrollBars so the two stay symmetric.
            if (VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                _partVerticalScrollBar!.Visibility = Visibility.Visible;
            }
            else if (HorizontalScrollBarVisibility == ScrollBarVisibility.Hidden)
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                _partHorizontalScrollBar!.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 보이는 ScrollBar를 Hidden 상태로 처리
        /// </summary>
        private void HideVisibleScrollBars()
        {
            // The Visible/Hidden value of these properties also acts as HandleDelta's switch for
            // which axis may scroll.
            if (VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                _partVerticalScrollBar!.Visibility = Visibility.Hidden;
            }
            else if (HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                _partHorizontalScrollBar!.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// mouse wheel 이벤트 처리
        /// </summary>
        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            if (e.Handled)
                return;

            // The preview override marks the event handled when it starts a glide, so this runs
            // only for a notch that the preview did not take.
            HandleDelta(e.Delta);
        }

        /// <summary>
        /// preview mouse wheel 이벤트 처리
        /// </summary>
        protected override void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            if (e.Handled)
                return;

            HandleDelta(e.Delta);
            e.Handled = _isVerticalScrollingEnabled || _isHorizontalScrollingEnabled;
        }

        /// <summary>
        /// 휠 스크롤 이벤트 처리
        /// </summary>
        private void HandleDelta(double delta)
        {
            // Wheel deltas come in steps of 120 per notch. With SpeedRatio 1, one notch down moves
            // the target 120 units further down.
            delta *= SpeedRatio;

            _isVerticalScrollingEnabled = VerticalScrollBarVisibility == ScrollBarVisibility.Visible;
            _isHorizontalScrollingEnabled = HorizontalScrollBarVisibility == ScrollBarVisibility.Visible;

            if (_isVerticalScrollingEnabled)
            {
                var height = ExtentHeight - ViewportHeight;

                // The target is re-seeded from the real offset only when idle. During a glide,
                // extra notches add to the pending target, so fast wheeling travels further.
                if (!_isRunning)
                {
                    _totalDelta = VerticalOffset;
                    _smoothTotalDelta = _totalDelta;
                }

                _totalDelta -= delta;

                // The target is clamped to 0 through ExtentHeight - ViewportHeight, so the glide
                // never aims past either end.
                if (_totalDelta < 0.0)
                    _totalDelta = 0.0;
                else if (_totalDelta > height)
                    _totalDelta = height;

                ToggleUpdateLoop(true);
            }
            else if (_isHorizontalScrollingEnabled)
            {
                var width = ExtentWidth - ViewportWidth;

                if (!_isRunning)
                {
                    _totalDelta = HorizontalOffset;
                    _smoothTotalDelta = _totalDelta;
                }

                _totalDelta -= delta;

                if (_totalDelta < 0.0)
                    _totalDelta = 0.0;
                else if (_totalDelta > width)
                    _totalDelta = width;

                ToggleUpdateLoop(true);
            }
        }

        protected override void ParentLayoutInvalidated(UIElement? child)
        {
            base.ParentLayoutInvalidated(child);
        }

        /// <summary>
        /// Scroll이 running일 경우 Rendering, running이 아닐 경우 Rendering stop 처리
        /// </summary>
        private void ToggleUpdateLoop(bool isRunning)
        {
            if (isRunning)
            {
                if (!_isRunning)
                {
                    // The axis is captured when the loop starts. Bar visibility can change
                    // mid-glide without switching the animated axis.
                    _isInertiaVerticalScrollingEnabled = _isVerticalScrollingEnabled;
                    _isInertiaHorizontalScrollingEnabled = _isHorizontalScrollingEnabled;
                    _isRunning = true;
                    CompositionTarget.Rendering += OnRendering;
                }
            }
            else
            {
                if (_isRunning)
                {
                    _isRunning = false;
                    // Runs when the glide ends, before the per-frame handler is detached.
                    AutoScrollFinished?.Invoke();
                    CompositionTarget.Rendering -= OnRendering;
                }
            }
        }

        /// <summary>
        /// 스크롤 inertia에 대한 rendering 이벤트 처리
        /// </summary>
        private void OnRendering(object? sender, EventArgs e)
        {

            // Each frame closes 1/InertiaRatio of the remaining gap. With the default of 8, a
            // 120-unit gap becomes 105 after one frame. InertiaRatio must not be 0.
            _smoothTotalDelta += (_totalDelta - _smoothTotalDelta) / InertiaRatio;

            // Under half a unit away, the offset snaps to the rounded target and the loop stops.
            // Otherwise exponential approach would never finish.
            if (Math.Abs(_totalDelta - _smoothTotalDelta) < 0.5)
            {
                var roundedSmoothTotalDelta = Math.Round(_smoothTotalDelta);

                if (_isInertiaVerticalScrollingEnabled)
                    base.ScrollToVerticalOffset((int)roundedSmoothTotalDelta);
                else if (_isInertiaHorizontalScrollingEnabled)
                    ScrollToHorizontalOffset((int)roundedSmoothTotalDelta);

                ToggleUpdateLoop(false);
            }
            else
            {
                // Intermediate frames truncate to whole units, so steps land on integer offsets.
                if (_isInertiaVerticalScrollingEnabled)
                    base.ScrollToVerticalOffset((int)_smoothTotalDelta);
                else if (_isInertiaHorizontalScrollingEnabled)
                    ScrollToHorizontalOffset((int)_smoothTotalDelta);
            }
        }
    }
}
