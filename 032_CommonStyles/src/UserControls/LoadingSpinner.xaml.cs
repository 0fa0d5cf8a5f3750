/*
 * Animates a ring of eight ellipses by turning them in 45-degree steps. The constructor loads the
 * XAML, then Init builds a 100 ms dispatcher timer and places C0 to C7 evenly on a circle.
 * Visibility changes drive the animation: becoming visible hooks up the tick handler and starts
 * the timer, while becoming hidden or unloading the canvas stops the timer and unhooks the
 * handler. Each tick advances SpinnerRotate by one ellipse slot.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.Styles.UserControls
{
    /// <summary>
    /// Interaction logic for LoadingSpinner.xaml
    /// </summary>
    public partial class LoadingSpinner
    {
        #region Constants

        private const int EllipsesCount = 8;
        private const double FramesPerSecond = 1.0;

        #endregion Constants

        #region Data

        private DispatcherTimer _animationTimer;

        #endregion

        public LoadingSpinner()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // Created on the control's own Dispatcher, so Tick runs on the UI thread where
            // SpinnerRotate may be changed; the timer is not started here.
            _animationTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher);
            _animationTimer.Interval = TimeSpan.FromMilliseconds(100);

            SetPosition(C0, 0.0);
            SetPosition(C1, 1.0);
            SetPosition(C2, 2.0);
            SetPosition(C3, 3.0);
            SetPosition(C4, 4.0);
            SetPosition(C5, 5.0);
            SetPosition(C6, 6.0);
            SetPosition(C7, 7.0);
        }

        #region Event Handling

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Would be less efficient with multiple methods. No increase in readability.")]
        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // Adds 45 degrees, one ellipse slot, and wraps with % 360, so the angle cycles 0, 45,
            // ..., 315, 0; at 100 ms a tick a full turn takes 0.8 s.
            SpinnerRotate.Angle = (SpinnerRotate.Angle + 45) % 360;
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
            // The handler is attached only while spinning, and StopSpinning detaches the same
            // handler, so a hidden spinner receives no ticks.
            _animationTimer.Tick += HandleAnimationTick;
            _animationTimer.Start();
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "Public interface.")]
        private void StopSpinning()
        {
            _animationTimer.Stop();
            _animationTimer.Tick -= HandleAnimationTick;
        }

        private void SetPosition(System.Windows.Shapes.Ellipse ellipse, double sequence)
        {
            // Places the ellipse's top-left corner on a circle of radius 50 around (50, 50), at
            // sequence * 45 degrees plus π: sequence 0 gives sin π = 0 and cos π = -1, so (50, 0)
            // at the top, and sequence 2 gives sin 3π/2 = -1 and cos 3π/2 = 0, so (0, 50) at the
            // left.
            double offsetX = 50 + (50*Math.Sin(Math.PI + (sequence*(Math.PI/180*45))));
            double offsetY = 50 + (50*Math.Cos(Math.PI + (sequence*(Math.PI/180*45))));

            ellipse.SetValue(Canvas.LeftProperty, offsetX);
            ellipse.SetValue(Canvas.TopProperty, offsetY);
        }
    }
}
