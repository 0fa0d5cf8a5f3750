/*
 * Turns a spinner counter-clockwise in 36-degree steps while the control is visible. Init creates
 * a 100 ms dispatcher timer on the control's Dispatcher but does not start it. Becoming visible
 * attaches the tick handler and starts the timer, while becoming hidden or unloading the canvas
 * stops the timer and detaches the handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;

namespace Common.Styles.UserControls
{
    /// <summary>
    /// Interaction logic for SimpleLoadingSpinner.xaml
    /// </summary>
    public partial class SimpleLoadingSpinner
    {
        #region Constants

        private const double FramesPerSecond = 1.0;

        #endregion Constants

        #region Data

        private DispatcherTimer _animationTimer;

        #endregion

        public SimpleLoadingSpinner()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // Using the control's Dispatcher means Tick runs on the UI thread, where SpinnerRotate
            // may be changed.
            _animationTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher);
            _animationTimer.Interval = TimeSpan.FromMilliseconds(100);
        }

        #region Event Handling

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Would be less efficient with multiple methods. No increase in readability.")]
        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // C# % keeps the sign of the dividend, so the angle runs 0, -36, ..., -324, and then
            // -360 % 360 gives 0: ten steps, one second per turn.
            SpinnerRotate.Angle = (SpinnerRotate.Angle - 36) % 360;
        }     

        private void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            StopSpinning();
        }

        private void ControlVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
                StartSpinning();
            }
            else
            {
                StopSpinning();
            }
        }
       
        #endregion

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "Public interface.")]
        private void StartSpinning()
        {
            // The handler is attached only while spinning, so a hidden spinner gets no ticks.
            _animationTimer.Tick += HandleAnimationTick;
            _animationTimer.Start();
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "Public interface.")]
        private void StopSpinning()
        {
            // Stopping first and then detaching matches the order in StartSpinning reversed.
            _animationTimer.Stop();
            _animationTimer.Tick -= HandleAnimationTick;
        }
    }
}
