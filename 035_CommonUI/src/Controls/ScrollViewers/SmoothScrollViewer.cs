/*
 * Scrolls with eased animations instead of jumping straight to the wheel position. Two animatable
 * offset properties drive the real scroll: their change callbacks call ScrollToHorizontalOffset or
 * ScrollToVerticalOffset, so Scroll, RunInfiniteScroll and StopInfiniteScroll only animate or set
 * those properties. Which one is used depends on whether the vertical scroll bar is disabled.
 * Wheel timing, the last step's direction and the latest animation clock are kept between events
 * to speed up quick repeated notches, and a scroll change where both extent height and vertical
 * offset move by more than 40 shifts a running animation's target by the same amount.
 */
#nullable enable

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Common.MVVM.Helper;

namespace Common.UI.Controls.ScrollViewers;

public class SmoothScrollViewer : System.Windows.Controls.ScrollViewer
{
    /// <summary>
    /// Attached on ItemsControl with a default of 120; the wheel handler reads it from the nearest
    /// parent ItemsControl as the distance of one notch.
    /// </summary>
    public static DependencyProperty MouseScrollSpeedProperty =
            DependencyProperty.RegisterAttached("MouseScrollSpeed", typeof(double), typeof(ItemsControl),
                new PropertyMetadata((double)120d));

    /// <summary>
    /// No default value is given, so it starts at 0; the callback turns every change, animated or
    /// set, into a real scroll.
    /// </summary>
    public static
        DependencyProperty ScrollHorizontalOffsetProperty =
            DependencyProperty.Register("ScrollHorizontalOffset", typeof(double), typeof(SmoothScrollViewer),
                new PropertyMetadata(OnScrollHorizontalOffsetChanged));

    public static
        DependencyProperty ScrollVerticalOffsetProperty =
            DependencyProperty.Register("ScrollVerticalOffset", typeof(double), typeof(SmoothScrollViewer),
                new PropertyMetadata(OnScrollVerticalOffsetChanged));

    /// <summary>
    /// Distance of one wheel notch; stays 100 only while no parent ItemsControl has been found.
    /// </summary>
    private double _scrollSpeed = 100;

    /// <summary>
    /// Environment.TickCount of the last accepted accelerated step and that step's signed offset,
    /// used by Scroll to detect fast repeats and reversals.
    /// </summary>
    private int _lastScrollTimestamp;
    private double _lastOffsetChange;
    private ItemsControl? _parentItemsControl;

    /// <summary>
    /// Direction of the running endless scroll, 0 when none; RunInfiniteScroll ignores a call whose
    /// direction equals it.
    /// </summary>
    private int _infiniteScrolling;
    /// <summary>
    /// Clock of the latest wheel animation; its state and elapsed time tell Scroll and
    /// OnScrollChanged whether a step is still in progress.
    /// </summary>
    private AnimationClock? _animationClock;

    public SmoothScrollViewer()
    {
        RequestBringIntoView += OnRequestBringIntoView;
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ScrollToHome();
        CurrentAnimatedOffset = CurrentActualOffset;
    }

    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    {
        // From a logical standpoint it would be enough to capture empty space events
        // (CollectionView collection group cell presenter scenario). For some reason
        // VirtualizingCollectionViewPanel and VirtualizingStackPanel do not always capture
        // these events.

        if (Math.Abs(e.Delta) == Mouse.MouseWheelDeltaForOneLine)
        {
            // Determine mouse wheel speed.
            if (_parentItemsControl == null)
            {
                _parentItemsControl = UIHelper.FindParent<ItemsControl>(this);
            }

            if (_parentItemsControl != null)
            {
                _scrollSpeed = GetMouseScrollSpeed(_parentItemsControl);
            }

            // Scroll for one line with delta animation.
            Scroll(Math.Sign(e.Delta) * _scrollSpeed, 350);
        }
        else
        {
            Scroll(e.Delta, 0, false);
        }

        // Prevent the underlying ListBox and any other scrollers on the page from
        // processing the mouse wheel event.
        e.Handled = true;

        // Notify ItemsControl parent.
        base.OnPreviewMouseWheel(e);
    }

    protected override void OnScrollChanged(ScrollChangedEventArgs e)
    {
        base.OnScrollChanged(e);

        // Check if the content size changes (e.g. expanding cell), in such
        // scenario ExtentWidthChange/ExtentHeightChange is not zero.
        if (Math.Abs(e.ExtentHeightChange) > 40 && Math.Abs(e.VerticalChange) > 40)
        {
            // The endless scroll restarts from the shifted offset; the field is zeroed first
            // because RunInfiniteScroll does nothing for the direction it already holds.
            if (_infiniteScrolling != 0)
            {
                CurrentAnimatedOffset += e.VerticalChange;

                int planedScroll = _infiniteScrolling;
                _infiniteScrolling = 0;
                RunInfiniteScroll(planedScroll);
            }
            else if (_animationClock != null && _animationClock.CurrentState == ClockState.Active)
            {
                CurrentAnimatedOffset += e.VerticalChange;

                // A clock's timeline is frozen, so a clone is needed to move its To;
                // SnapshotAndReplace then swaps the running animation for the shifted one,
                // starting from the current animated value.
                DoubleAnimation currentAnimation = (DoubleAnimation)_animationClock.Timeline.Clone();
                currentAnimation.To += e.VerticalChange;
                currentAnimation.CreateClock().Controller.Seek(_animationClock.CurrentTime.Value, TimeSeekOrigin.BeginTime);

                DependencyProperty scrollDirectionProperty = IsHorizontalDirection
                    ? ScrollHorizontalOffsetProperty : ScrollVerticalOffsetProperty;

                ApplyAnimationClock(scrollDirectionProperty, currentAnimation.CreateClock(), HandoffBehavior.SnapshotAndReplace);
            }
        }
    }

    private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
        e.Handled = true;
    }

    /// <summary>
    /// The scroll horizontal offset property changed.
    /// </summary>
    /// <param name="d">The <see cref="DependencyObject"/>.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private static void OnScrollHorizontalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var oldOffset = (double)e.OldValue;
        var newOffset = (double)e.NewValue;

        if (newOffset != oldOffset)
        {
            ((SmoothScrollViewer)d).ScrollToHorizontalOffset(newOffset);
        }
    }

    /// <summary>
    /// The scroll vertical offset property changed.
    /// </summary>
    /// <param name="d">The <see cref="DependencyObject"/>.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private static void OnScrollVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var oldOffset = (double)e.OldValue;
        var newOffset = (double)e.NewValue;

        if (newOffset != oldOffset)
        {
            ((SmoothScrollViewer)d).ScrollToVerticalOffset(newOffset);
        }
    }

    /// <summary>
    /// A positive offset scrolls toward the start, because the target is the animated offset minus
    /// it. With allowAcceleration, a same-direction step within 50 ms of the last accepted one is
    /// multiplied by 2.35 (120 becomes 282); a later one during an active animation grows by the
    /// share of the duration still left, so 100 ms into 350 ms, 120 becomes 120 + 120 × (1 −
    /// 100/350) ≈ 205.7.
    /// </summary>
    private void Scroll(double offset, int duration, bool allowAcceleration = true)
    {
        if (allowAcceleration)
        {
            var currentEvent = Environment.TickCount;

            if (Math.Sign(_lastOffsetChange) == Math.Sign(offset))
            {
                if (currentEvent - _lastScrollTimestamp < 50)
                {
                    // Scroll acceleration.
                    offset *= 2.35;
                }
                else if (_animationClock?.CurrentState == ClockState.Active)
                {
                    // Scroll boost.
                    offset += offset * (1 - (_animationClock!.CurrentTime.Value.TotalMilliseconds / duration));
                }
            }
            else if (currentEvent - _lastScrollTimestamp < 150)
            {
                // For scroll to be changed it needs to fire twice. In doing so the
                // user perceives it faster.
                _lastOffsetChange = offset;
                // The first reversed step within 150 ms is dropped but its offset is stored, so
                // the next step in the new direction matches the sign and goes through.
                return;
            }

            _lastScrollTimestamp = currentEvent;
            _lastOffsetChange = offset;
        }

        // When the animated value differs from the real offset by more than twice the step during
        // an active animation, it snaps to the real offset so the new target counts from what is
        // on screen.
        if (Math.Abs(CurrentActualOffset - CurrentAnimatedOffset) > Math.Abs(offset * 2)
            && _animationClock?.CurrentState == ClockState.Active)
        {
            // Animation is in progress and there is enough gap to cover.
            // Scroll instantly to be at the current offset and continue the animation
            // from there (this avoids choppy scrolling).
            CurrentAnimatedOffset = CurrentActualOffset;
        }

        // Example: an animated offset of 500 and a step of 120 give 380, while a step of −120 at
        // 950 with a limit of 1000 stops at 1000.
        DoubleAnimation doubleAnimation = new DoubleAnimation
        {
            To = Math.Clamp(CurrentAnimatedOffset - offset, 0, OffsetLimit),
            EasingFunction = new ExponentialEase { Exponent = 2.35, EasingMode = EasingMode.EaseOut },
            Duration = new Duration(TimeSpan.FromMilliseconds(duration))
        };

        DependencyProperty scrollDirectionProperty = IsHorizontalDirection
            ? ScrollHorizontalOffsetProperty : ScrollVerticalOffsetProperty;

        _animationClock = doubleAnimation.CreateClock();
        // Compose starts the new animation from the property's current animated value.
        BeginAnimation(scrollDirectionProperty, doubleAnimation, HandoffBehavior.Compose);
    }

    /// <summary>
    /// Runs infinite dragable scrolling.
    /// </summary>
    /// <param name="direction">Up &lt; 0, Down &gt; 0.</param>
    public void RunInfiniteScroll(int direction)
    {
        if (_infiniteScrolling != direction)
        {
            CurrentAnimatedOffset = CurrentActualOffset;

            // By 55 every 100 ms, repeated forever and cumulative, moves the offset 55 further
            // each cycle, about 550 per second; only the sign of direction matters, and the target
            // is not clamped.
            DoubleAnimation infiniteAnimation = new DoubleAnimation
            {
                By = 55 * Math.Sign(direction),
                From = CurrentActualOffset,
                Duration = new Duration(TimeSpan.FromMilliseconds(100)),
                FillBehavior = FillBehavior.Stop,
                RepeatBehavior = RepeatBehavior.Forever,
                IsCumulative = true
            };

            BeginAnimation(IsHorizontalDirection? ScrollHorizontalOffsetProperty:ScrollVerticalOffsetProperty, infiniteAnimation);
            _infiniteScrolling = direction;
        }
    }

    /// <summary>
    /// Stops infinite scroll.
    /// </summary>
    public void StopInfiniteScroll()
    {
        if (_infiniteScrolling != 0)
        {
            // Read before the animation is removed, since removing it makes the property fall back
            // to its base value; the captured value then becomes both the real offset and the new
            // base value.
            var currentOffset = CurrentAnimatedOffset;

            if (IsHorizontalDirection)
            {
                BeginAnimation(ScrollHorizontalOffsetProperty, null);
                ScrollToHorizontalOffset(currentOffset);
                SetValue(ScrollHorizontalOffsetProperty, currentOffset);
            }
            else
            {
                BeginAnimation(ScrollVerticalOffsetProperty, null);
                ScrollToVerticalOffset(currentOffset);
                SetValue(ScrollVerticalOffsetProperty, currentOffset);
            }

            _infiniteScrolling = 0;
        }
    }

    public static void SetMouseScrollSpeed(ItemsControl element, double value)
    {
        element.SetValue(MouseScrollSpeedProperty, value);
    }

    public static double GetMouseScrollSpeed(ItemsControl element)
    {
        // A null element gives 0 instead of throwing.
        return (double)(element?.GetValue(MouseScrollSpeedProperty) ?? 0d);
    }

    #region Properties

    private double OffsetLimit
    {
        get
        {
            // Upper bound for animation targets: the scrollable range along the active direction.
            return IsHorizontalDirection ? this.ScrollableWidth : this.ScrollableHeight;
        }
    }

    /// <summary>
    /// Gets or sets current animated offset.
    /// </summary>
    private double CurrentAnimatedOffset
    {
        get
        {
            if (IsHorizontalDirection)
            {
                return (double)GetValue(ScrollHorizontalOffsetProperty);
            }
            else
            {
                return (double)GetValue(ScrollVerticalOffsetProperty);
            }
        }
        set
        {
            if (IsHorizontalDirection)
            {
                // The animation is cleared first because an active animation takes precedence over
                // a value set with SetValue.
                BeginAnimation(ScrollHorizontalOffsetProperty, null);
                SetValue(ScrollHorizontalOffsetProperty, value);
            }
            else
            {
                BeginAnimation(ScrollVerticalOffsetProperty, null);
                SetValue(ScrollVerticalOffsetProperty, value);
            }
        }
    }

    private double CurrentActualOffset
    {
        get
        {
            if (IsHorizontalDirection)
            {
                return this.HorizontalOffset;
            }
            else
            {
                return this.VerticalOffset;
            }
        }
    }

    private bool IsHorizontalDirection
    {
        get
        {
            // Horizontal only when the vertical scroll bar is Disabled; Hidden or Auto still count
            // as vertical.
            return this.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled;
        }
    }

    #endregion
}
