/*
 * Code-behind for a popup control that holds a list of menu items. It exposes dependency
 * properties for visibility, placement, placement target, offsets and the item collection.
 * Selecting an item in the list closes the popup through SetCurrentValue, which leaves any binding
 * on IsPopupVisible in place. When the popup closes and no placement target is set, keyboard focus
 * moves to the next element in tab order.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common.Infrastructure.MenuItems;

namespace Common.GLImageView.UserControls
{
    /// <summary>
    /// Логика взаимодействия для ImagePopupControl.xaml
    /// </summary>
    public partial class ImagePopupControl
    {
        #region Dependency Properies

        /// <summary>
        /// No default value is given, so the default is false. The callback runs whenever the value
        /// changes, whether it was set by a binding, SetValue or SetCurrentValue.
        /// </summary>
        public static readonly DependencyProperty IsPopupVisibleProperty =
            DependencyProperty.Register(nameof(IsPopupVisible), typeof(bool),
                typeof(ImagePopupControl),
                new PropertyMetadata(OnIsPopupVisibleChanged));

        /// <summary>PopupPlacementProperty</summary>
        public static readonly DependencyProperty PopupPlacementProperty =
            DependencyProperty.Register(nameof(PopupPlacement), typeof(PlacementMode), typeof(ImagePopupControl),
                (PropertyMetadata)new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>PopupPlacementTarget property</summary>
        public static readonly DependencyProperty PopupPlacementTargetProperty =
            DependencyProperty.Register(nameof(PopupPlacementTarget), typeof(UIElement), typeof(ImagePopupControl),
                (PropertyMetadata)new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>PopupHorizontalOffsetProperty</summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
            DependencyProperty.Register(nameof(PopupHorizontalOffset), typeof(double), typeof(ImagePopupControl),
                (PropertyMetadata)new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>PopupVerticalOffsetProperty</summary>
        public static readonly DependencyProperty PopupVerticalOffsetProperty =
            DependencyProperty.Register(nameof(PopupVerticalOffset), typeof(double), typeof(ImagePopupControl),
                (PropertyMetadata)new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary> ItemsSourceProperty </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<ICommonMenuItem>),
                typeof(ImagePopupControl), new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// The property is registered with the string "ItemsSource" rather than nameof, so this
        /// wrapper's name must stay identical for XAML to link them. Its default is null.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Common.Infrastructure.MenuItems.ICommonMenuItem> ItemsSource
        {
            get => (System.Collections.ObjectModel.ObservableCollection<Common.Infrastructure.MenuItems.ICommonMenuItem>) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, (object) value);
        }

        /// <summary>Возвращает или задает значение, определяющее открыт (или закрыт) всплывающий элемент..</summary>
        public bool IsPopupVisible
        {
            // Bindings set the value without calling these wrappers. For that reason the close
            // handling lives in OnIsPopupVisibleChanged and not in the setter.
            get => (bool)GetValue(IsPopupVisibleProperty);
            set => SetValue(IsPopupVisibleProperty, value);
        }

        /// <summary>Возвращает или задает значение, определяющее, где будет отображаться всплывающий элемент на экране.</summary>
        public PlacementMode PopupPlacement
        {
            get => (PlacementMode)GetValue(PopupPlacementProperty);
            set => SetValue(PopupPlacementProperty, value);
        }

        /// <summary>Возвращает или задает элемент, относительно которого расположен всплывающий элемент.</summary>
        public UIElement PopupPlacementTarget
        {
            get => (UIElement)GetValue(PopupPlacementTargetProperty);
            set => SetValue(PopupPlacementTargetProperty, value);
        }

        /// <summary>Возвращает или задает горизонтальное смещение всплывающего элемента (в независимых от устройства пикселях).</summary>
        public double PopupHorizontalOffset
        {
            get => (double)GetValue(PopupHorizontalOffsetProperty);
            set => SetValue(PopupHorizontalOffsetProperty, value);
        }

        /// <summary>Возвращает или задает вертикальное смещение всплывающего элемента (в независимых от устройства пикселях).</summary>
        public double PopupVerticalOffset
        {
            get => (double)GetValue(PopupVerticalOffsetProperty);
            set => SetValue(PopupVerticalOffsetProperty, value);
        }

        /// <summary>
        /// OnIsPopupVisibleChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">args</param>
        private static void OnIsPopupVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The callback is static, so the sender is cast to reach the instance. Any other
            // sender is ignored.
            if (!(sender is ImagePopupControl self))
            {
                return;
            }

            // Focus moves only when the popup closes; opening it leaves focus where it is.
            if (!self.IsPopupVisible)
            {
                self.ChangeFocus();
            }
        }

        #endregion Dependency Properies

        /// <summary>
        /// ImagePopupControl
        /// </summary>
        public ImagePopupControl()
        {
            InitializeComponent();
        }

        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SetCurrentValue changes the value without replacing a binding on IsPopupVisible. The
            // change still fires OnIsPopupVisibleChanged, so closing also moves focus.
            SetCurrentValue(IsPopupVisibleProperty, false);
        }

        private void ChangeFocus()
        {
            // With a placement target set, focus is left unchanged.
            if (PopupPlacementTarget != null)
            {
                return;
            }

            // The request moves focus from this control to the next element in tab order.
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
            MoveFocus(request);
        }
    }
}
