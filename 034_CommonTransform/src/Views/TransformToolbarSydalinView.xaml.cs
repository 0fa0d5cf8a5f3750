/*
 * A WPF toolbar control that holds a bindable BlurContainer element and hands slider angle changes
 * to the transform model found in its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Common.Transform.Models;

namespace Common.Transform.Views
{
    public partial class TransformToolbarSydalinView : UserControl
    {
        public TransformToolbarSydalinView()
        {
            // Loads the control's XAML, so its named elements and event hookups exist only after
            // this call.
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a null default, so BlurContainer stays null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty BlurContainerProperty = DependencyProperty.Register(
            "BlurContainer", typeof(UIElement), typeof(TransformToolbarSydalinView),
            new UIPropertyMetadata(null));

        public UIElement BlurContainer
        {
            get => (UIElement)GetValue(BlurContainerProperty);
            set => SetValue(BlurContainerProperty, value);
        }

        /// <summary>
        /// The angle turns the texture's frame through the transform model the toolbar shows.
        /// </summary>
        private void AngleSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            (DataContext as ITransformModel)?.SetAngle(e.NewValue);
        }
    }
}
