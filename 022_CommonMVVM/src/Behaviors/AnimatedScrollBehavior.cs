/*
 * Replaces an element's mouse-wheel scrolling with eased vertical scrolling and adds middle-button
 * drag scrolling, both run by a DispatcherTimer. A wheel step is not applied at once. It is
 * weighted by how soon it follows the previous step and added to _deltasQueue, and each timer tick
 * scrolls by about the square root of what remains. A middle-button press switches to drag mode,
 * where each tick scrolls by the square root of the pointer's vertical distance from where the
 * press began. Any other mouse press stops both modes. The ScrollViewer inside AssociatedObject is
 * looked up lazily and cached, and the element's height caps the queue.
 */
using Common.MVVM.Helper;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using System.Windows.Threading;

namespace Common.MVVM.Behaviors
{
    public class AnimatedScrollBehavior : Behavior<FrameworkElement>
    {
        #region Dependency properties

        public static readonly DependencyProperty ScrollSpeedProperty = DependencyProperty.RegisterAttached("ScrollSpeed", typeof(double), typeof(AnimatedScrollBehavior));

        #endregion

        #region Fields

        private readonly Stopwatch _mouseEventsWatch = new Stopwatch();
        /// <summary>
        /// Cap on the queued amount, taken from AssociatedObject.ActualHeight when the ScrollViewer
        /// is first looked up. It stays 0 until then.
        /// </summary>
        private double _maxDeltasQueue;
        private DispatcherTimer _animationTimer;
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Pixels of wheel scrolling still to be applied. Its sign gives the direction, and
        /// positive scrolls toward the top.
        /// </summary>
        private int _deltasQueue;

        /// <summary>
        /// Stopwatch time of the latest wheel event. The next wheel event measures its gap from
        /// this value. It is reset to 0 when the queue drains, so the next gap is counted from the
        /// start of the stopwatch.
        /// </summary>
        private long _firstMouseWheelEventTime;

        private Point _mouseStartMovePoin;
        private Point _mouseLastMovePoin;

        bool _middleButtonPressed = false;
        Cursor _defaultCursor;

        #endregion

        #region Public properties

        public double ScrollSpeed
        {
            get { return (double)GetValue(ScrollSpeedProperty); }
            set { SetValue(ScrollSpeedProperty, value); }
        }

        #endregion

        #region Overrides

        protected override void OnAttached()
        {
            base.OnAttached();
            // A 1 ms interval makes the timer tick as often as the dispatcher allows. The timer
            // runs only while wheel input is queued or drag mode is on.
            _animationTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 1) };
            _animationTimer.Tick += OnAnimationTimerTick;

            _mouseEventsWatch.Start();

            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            _mouseEventsWatch.Stop();
            _animationTimer.Stop();

            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Caches the result of UIHelper.FindChild&lt;ScrollViewer&gt;. A null result is looked up
        /// again on the next call, and each lookup also refreshes _maxDeltasQueue.
        /// </summary>
        private ScrollViewer GetScrollViewer()
        {
            if (_scrollViewer == null)
            {
                _scrollViewer = UIHelper.FindChild<ScrollViewer>(AssociatedObject);
                _maxDeltasQueue = AssociatedObject.ActualHeight;
            }

            return _scrollViewer;
        }

        /// <summary>
        /// Takes one eased step per tick. For example, a queue of 100 scrolls 10, leaving 90. The
        /// next tick scrolls 9 (the square root is 9.49), leaving 81. A remainder of 1 scrolls 1
        /// and sets the queue to 0. The tick after that stops the timer.
        /// </summary>
        private void ScrollByMouseWheel(ScrollViewer scrollViewer)
        {
            if (_deltasQueue == 0)
            {
                _animationTimer.Stop();
                _firstMouseWheelEventTime = 0;
                return;
            }

            int delta = (int)Math.Round(Math.Sqrt(Math.Abs(_deltasQueue)), 0, MidpointRounding.AwayFromZero);
            delta *= Math.Sign(_deltasQueue);

            double offset = CalcOffset(scrollViewer, delta);
            scrollViewer?.ScrollToVerticalOffset(offset);

            if (Math.Abs(_deltasQueue) > Math.Abs(delta))
            {
                _deltasQueue -= delta;
            }
            else
            {
                _deltasQueue = 0;
            }
        }

        /// <summary>
        /// Drag speed grows with the square root of the distance from the press point. For example,
        /// a pointer 25 px below the start gives d = -25 and delta = -5, so each tick moves the
        /// offset 5 px down. The start point itself gives 0.
        /// </summary>
        private void ScrollByMouseMove(ScrollViewer scrollViewer)
        {
            double d = _mouseStartMovePoin.Y - _mouseLastMovePoin.Y;
            int delta = (int)Math.Round(Math.Sqrt(Math.Abs(d)), 0, MidpointRounding.AwayFromZero);
            delta *= Math.Sign(d);

            double offset = CalcOffset(scrollViewer, delta);
            scrollViewer?.ScrollToVerticalOffset(offset);
        }

        private void OnAnimationTimerTick(object sender, EventArgs e)
        {
            var scrollViewer = GetScrollViewer();
            if (scrollViewer == null)
            {
                return;
            }

            if (_middleButtonPressed)
            {
                ScrollByMouseMove(scrollViewer);
            }
            else
            {
                ScrollByMouseWheel(scrollViewer);
            }
        }

        /// <summary>
        /// Marks the event handled only when it actually ended something. When a queue is cleared,
        /// the timer keeps running until the next tick finds the queue at 0 and stops itself.
        /// </summary>
        private void StopScrolling(MouseButtonEventArgs e)
        {
            if (_middleButtonPressed)
            {
                _middleButtonPressed = false;
                _animationTimer.Stop();
                AssociatedObject.Cursor = _defaultCursor;
                e.Handled = true;
            }

            if (_deltasQueue != 0)
            {
                _deltasQueue = 0;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Subtracts delta, so a positive delta moves toward the top. The result is clamped to
        /// between 0 and ExtentHeight.
        /// </summary>
        private double CalcOffset(ScrollViewer scrollViewer, double delta)
        {
            double offset = scrollViewer.VerticalOffset - delta;

            if (offset < 0)
            {
                offset = 0;
            }
            else if (offset > scrollViewer.ExtentHeight)
            {
                offset = scrollViewer.ExtentHeight;
            }

            return offset;
        }

        #endregion

        #region Events handlers

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_middleButtonPressed)
            {
                _mouseLastMovePoin = e.GetPosition(AssociatedObject);

                // Picks the north or south cursor from the side of the start point the pointer is
                // on. The pointer sitting exactly on the start row counts as south.
                if (_mouseStartMovePoin.Y - _mouseLastMovePoin.Y > 0)
                {
                    if (AssociatedObject.Cursor != Cursors.ScrollN)
                    {
                        AssociatedObject.Cursor = Cursors.ScrollN;
                    }
                }
                else
                {
                    if (AssociatedObject.Cursor != Cursors.ScrollS)
                    {
                        AssociatedObject.Cursor = Cursors.ScrollS;
                    }
                }
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a middle press while idle starts drag mode. Every other press, including a
            // second middle press during drag mode, goes to StopScrolling.
            if (e.MiddleButton == MouseButtonState.Pressed && !_middleButtonPressed)
            {
                _middleButtonPressed = true;
                _mouseStartMovePoin = e.GetPosition(AssociatedObject);
                _mouseLastMovePoin = _mouseStartMovePoin;
                _defaultCursor = AssociatedObject.Cursor;
                AssociatedObject.Cursor = Cursors.ScrollAll;
                _animationTimer.Start();
                e.Handled = true;
            }
            else
            {
                StopScrolling(e);
            }
        }

        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel input is swallowed during drag mode so the two modes never mix.
            if (_middleButtonPressed)
            {
                e.Handled = true;
                return;
            }

            // Called for its side effect of setting _maxDeltasQueue before the cap check below.
            // While the cap is 0, nothing can be queued.
            GetScrollViewer();

            long diff = _mouseEventsWatch.ElapsedMilliseconds - _firstMouseWheelEventTime;
            _firstMouseWheelEventTime = _mouseEventsWatch.ElapsedMilliseconds;

            // Weights the step by the time since the previous wheel event, diff. With an empty
            // queue, for example, a Delta of 120, a ScrollSpeed of 1 and a diff of 10000 ms give
            // root = log10(100) = 2, which queues 60. A diff under 100 ms gives a root below 1,
            // which is raised to 1 and queues 0. ScrollSpeed has no registered default, so it is 0
            // until set.
            double deltaDiv = Math.Abs(e.Delta * ScrollSpeed);
            double root = _deltasQueue == 0
                ? Math.Log10(Math.Sqrt(diff))
                : Math.Log10(diff) * Math.Log(Math.Sqrt(Math.Abs(_deltasQueue)));

            if (root < 1)
            {
                root = 1;
            }
            deltaDiv -= deltaDiv / root;

            deltaDiv *= Math.Sign(e.Delta);

            // A step in the other direction discards what is queued. A step that comes out as 0
            // has sign 0, so it also empties a non-empty queue.
            if (Math.Sign(_deltasQueue) != Math.Sign(deltaDiv))
            {
                _deltasQueue = 0;
            }

            // The cap is checked before adding, so the queue can pass _maxDeltasQueue by at most
            // one step.
            if (Math.Abs(_deltasQueue) < _maxDeltasQueue)
            {
                _deltasQueue += (int)Math.Truncate(deltaDiv);
            }

            if (!_animationTimer.IsEnabled)
            {
                _animationTimer.Start();
            }

            e.Handled = true;
        }

        #endregion
    }
}
