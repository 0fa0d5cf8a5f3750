/*
 * Drives a slider that spans negative and positive values, splitting Value into two display
 * sliders and reporting when the user presses and releases the thumb. A change of Value copies its
 * negative part to NegativeSlider and its positive part to PositiveSlider, with the other one held
 * at zero. Mouse handlers jump the value to the clicked point, reset it to zero on a double click,
 * and pass a held left button that enters the control on to the thumb as a press. Pressing and
 * releasing the thumb toggle IsValueChanging, and each change of it executes
 * ValueChangingStateCommand with the slider as parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Common.Styles.UserControls
{
    /// <summary>
    /// Interaction logic for TelmeniaSlider.xaml
    /// </summary>
    public partial class TelmeniaSlider : UserControl
    {
        public static readonly DependencyProperty TextLeftProperty = DependencyProperty.Register(
            nameof(TextLeft), typeof(string), typeof(TelmeniaSlider), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty TextRightProperty = DependencyProperty.Register(
            nameof(TextRight), typeof(string), typeof(TelmeniaSlider), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(TelmeniaSlider), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double), typeof(TelmeniaSlider), new UIPropertyMetadata(0.0, OnValuePropertyChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(TelmeniaSlider), new UIPropertyMetadata(1.0));

        public static readonly DependencyProperty IsShowValueProperty = DependencyProperty.Register(
            nameof(IsShowValue), typeof(bool), typeof(TelmeniaSlider), new UIPropertyMetadata(false));

        /// <summary>
        /// The change callback fires on both transitions, so the command runs once when the thumb
        /// is pressed and once when it is released.
        /// </summary>
        public static readonly DependencyProperty IsValueChangingProperty = DependencyProperty.Register(
            nameof(IsValueChanging), typeof(bool), typeof(TelmeniaSlider),
            new UIPropertyMetadata(false, OnValueChangingPropertyChanged));

        public static readonly DependencyProperty ValueChangingStateCommandProperty =
            DependencyProperty.Register(nameof(ValueChangingStateCommand), typeof(ICommand), typeof(TelmeniaSlider));

        public TelmeniaSlider()
        {
            InitializeComponent();
        }

        public string TextLeft
        {
            get { return (string)GetValue(TextLeftProperty); }
            set { SetValue(TextLeftProperty, value); }
        }

        public string TextRight
        {
            get { return (string)GetValue(TextRightProperty); }
            set { SetValue(TextRightProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public bool IsShowValue
        {
            get { return (bool)GetValue(IsShowValueProperty); }
            set { SetValue(IsShowValueProperty, value); }
        }

        public bool IsValueChanging // Отвечает за то, изменяется ли значение ползунка
        {
            get { return (bool)GetValue(IsValueChangingProperty); }
            set { SetValue(IsValueChangingProperty, value); }
        }

        public ICommand ValueChangingStateCommand
        {
            get { return (ICommand)GetValue(ValueChangingStateCommandProperty); }
            set { SetValue(ValueChangingStateCommandProperty, value); }
        }

        private static void OnValueChangingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TelmeniaSlider telmeniaSlider))
            {
                return;
            }

            // The command receives the slider itself, so it can read IsValueChanging and Value;
            // with no command bound, nothing runs.
            telmeniaSlider.ValueChangingStateCommand?.Execute(d);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var telmeniaSlider = d as TelmeniaSlider;
            var newValue = (double)e.NewValue;

            // Example: -0.3 gives NegativeSlider -0.3 and PositiveSlider 0, 0.7 gives 0 and 0.7,
            // and 0 sets both to 0.
            if (newValue < 0)
            {
                telmeniaSlider.NegativeSlider.Value = newValue;
            }
            else
            {
                telmeniaSlider.NegativeSlider.Value = 0.0F;
            }

            if (newValue > 0)
            {
                telmeniaSlider.PositiveSlider.Value = newValue;
            }
            else
            {
                telmeniaSlider.PositiveSlider.Value = 0.0F;
            }
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the first press of a click sequence moves the value; the second press of a
            // double click returns unhandled, so the double-click handler can reset to zero.
            if (e.ClickCount != 1)
            {
                return;
            }

            SetCurrentValue(ValueProperty, GetNewValue(e));
            // Marking the preview event handled stops the routed mouse-down from reaching the
            // slider's normal handlers, so the value set here stands.
            e.Handled = true;
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double Click sets the value to 0.
            SetCurrentValue(ValueProperty, 0.0);
        }

        /// <summary>
        /// Relies on MainSlider's template having a Track named PART_Track; ValueFromPoint maps a
        /// pixel along the track to the slider's value scale, so a click at the middle of a -1 to 1
        /// track gives 0.
        /// </summary>
        private double GetNewValue(MouseEventArgs e)
        {
            // Take the location of the click, in pixels, relative to the Slider.
            Point clickPoint = e.GetPosition(MainSlider);

            // Using the Track's builtin helper method, convert the clicked pixel location in the Track to a value that is
            // on the same scale as the Slider.
            return (MainSlider.Template.FindName("PART_Track", MainSlider) as Track).ValueFromPoint(clickPoint);
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // If the left mouse button is currently down when we enter the Slider, behave as if we has received a 
            // PreviewMouseLeftButtonDown here.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A synthetic MouseLeftButtonDown raised on the Thumb is handled as a press on it,
                // so a drag that starts outside the control picks up the thumb on entry.
                Thumb thumb = (MainSlider.Template.FindName("PART_Track", MainSlider) as Track).Thumb;

                var eventArg = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left)
                {
                    RoutedEvent = MouseLeftButtonDownEvent,
                    Source = e.Source
                };

                thumb.RaiseEvent(eventArg);
            }
        }

        private void Thumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // SetCurrentValue keeps any binding on IsValueChanging, and the change runs
            // OnValueChangingPropertyChanged.
            SetCurrentValue(IsValueChangingProperty, true);
        }

        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing resets IsValueChanging, which executes the command a second time, now with
            // IsValueChanging false.
            SetCurrentValue(IsValueChangingProperty, false);
        }
    }
}
