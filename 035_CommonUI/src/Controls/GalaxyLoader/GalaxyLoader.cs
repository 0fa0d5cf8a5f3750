/*
 * Hosts a GalaxyHost animation as its content and keeps the host in step with the control. Colour
 * and line thickness go straight to the host. Connect and highlight distances are multiplied by a
 * size-based scale, and each render-size change recomputes them along with the dot count. Mouse
 * movement steers the host's attractor, leaving the control restores the default, and visibility
 * starts or stops the animation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.UI.Extensions;

namespace Common.UI.Controls.GalaxyLoader
{
    public class GalaxyLoader : UserControl
    {
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(nameof(Color), typeof(System.Windows.Media.Color), typeof(GalaxyLoader), new PropertyMetadata(System.Windows.Media.Colors.White, OnColorPropertyChanged));

        public System.Windows.Media.Color Color
        {
            get => (System.Windows.Media.Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// These callbacks fire only on a change, so the host keeps its own colour and thickness
        /// until these properties are set.
        /// </summary>
        private static void OnColorPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is GalaxyLoader loader)
                loader._galaxy.Color = (System.Windows.Media.Color)args.NewValue;
        }

        public static readonly DependencyProperty LineThicknessProperty =
            DependencyProperty.Register(nameof(LineThickness), typeof(double), typeof(GalaxyLoader), new PropertyMetadata(0.1, OnLineThicknessPropertyChanged));

        public double LineThickness
        {
            get => (double)GetValue(LineThicknessProperty);
            set => SetValue(LineThicknessProperty, value);
        }

        private static void OnLineThicknessPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is GalaxyLoader loader)
                loader._galaxy.LineThickness = (double)args.NewValue;
        }

        public static readonly DependencyProperty HighlightDistanceProperty =
            DependencyProperty.Register(nameof(HighlightDistance), typeof(double), typeof(GalaxyLoader), new PropertyMetadata(80.0, OnHighlightDistancePropertyChanged));

        public double HighlightDistance
        {
            get => (double)GetValue(HighlightDistanceProperty);
            set => SetValue(HighlightDistanceProperty, value);
        }

        private static void OnHighlightDistancePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Uses the current scale, so a distance set before the first layout is multiplied by
            // 1.
            if (sender is GalaxyLoader loader)
                loader._galaxy.HighlightDistance = loader.GetScaleCoef() * (double)args.NewValue;
        }

        public static readonly DependencyProperty ConnectDistanceProperty =
            DependencyProperty.Register(nameof(ConnectDistance), typeof(double), typeof(GalaxyLoader), new PropertyMetadata(60.0, OnConnectDistancePropertyChanged));

        public double ConnectDistance
        {
            get => (double)GetValue(ConnectDistanceProperty);
            set => SetValue(ConnectDistanceProperty, value);
        }

        private static void OnConnectDistancePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is GalaxyLoader loader)
                loader._galaxy.ConnectDistance = loader.GetScaleCoef() * (double)args.NewValue;
        }

        /// <summary>
        /// The dot count at scale 1; clamping the scale keeps the count between 60 and 225.
        /// </summary>
        private const int DefaultDotCount = 150;

        private readonly GalaxyHost _galaxy;

        public GalaxyLoader()
        {
            _galaxy = new GalaxyHost();
            // AddChild on a UserControl sets the host as its Content.
            AddChild(_galaxy);

            MouseMove += OnMouseMoveEvent;
            MouseLeave += OnMouseLeaveEvent;
            IsVisibleChanged += OnIsVisibleChanged;

            SnapsToDevicePixels = true;
            IsHitTestVisible = true;
            // A transparent background, unlike a null one, makes the whole area hit-testable, so
            // MouseMove also fires over empty parts of the control.
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
        }

        private void OnMouseMoveEvent(object sender, MouseEventArgs e)
        {
            // The position is measured in the host's own coordinates.
            _galaxy.Attractor = Mouse.GetPosition(_galaxy);
        }

        private void OnMouseLeaveEvent(object sender, MouseEventArgs e)
        {
            _galaxy.SetDefaultAttractor();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the control stops the animation, and it restarts each time the control
            // becomes visible again.
            if (IsVisible)
            {
                _galaxy.Start();
            }
            else
            {
                _galaxy.Stop();
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            double scaleCoef = GetScaleCoef();

            _galaxy.ConnectDistance = scaleCoef * ConnectDistance;
            _galaxy.HighlightDistance = scaleCoef * HighlightDistance;
            // E.g. 800x600 gives a scale of 0.7: the distances 60 and 80 become 42 and 56, and
            // there are 105 dots; the cast drops fractional counts.
            _galaxy.DotsCount = (int)(scaleCoef * DefaultDotCount);

            base.OnRenderSizeChanged(sizeInfo);
        }

        private double GetScaleCoef()
        {
            double width = RenderSize.Width;
            double height = RenderSize.Height;

            // A zero dimension, as before the first layout, gives a factor of 1.
            if (width == 0.0 || height == 0.0)
                return 1.0;

            const double coef = 1000.0d;
            // The average side length divided by 1000, then clamped: 200x100 gives 0.15, raised to
            // 0.4, and 3000x2000 gives 2.5, cut to 1.5.
            return Math.Clamp((width + height) / 2.0 / coef, 0.4, 1.5);
        }
    }
}
