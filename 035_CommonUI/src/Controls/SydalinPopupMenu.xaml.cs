using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common.UI.DataModels;

namespace Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for SydalinPopupMenu.xaml
    /// </summary>
    public partial class SydalinPopupMenu
    {
        #region Fields

        public static readonly DependencyProperty ButtonStyleProperty = DependencyProperty.Register(
            nameof(ButtonStyle),
            typeof(Style),
            typeof(SydalinPopupMenu),
            new PropertyMetadata(null));

        public static readonly DependencyProperty PopupItemTemplateProperty = DependencyProperty.Register(
            nameof(PopupItemTemplate),
            typeof(DataTemplate),
            typeof(SydalinPopupMenu),
            new PropertyMetadata(null));

        public static readonly DependencyProperty IsButtonVisibleProperty = DependencyProperty.Register(
            nameof(IsButtonVisible),
            typeof(bool),
            typeof(SydalinPopupMenu),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            nameof(IsPopupOpen),
            typeof(bool),
            typeof(SydalinPopupMenu),
            new PropertyMetadata(OnIsPopupOpenChanged));

        /// <summary>
        /// MousePoint by default, so unless a host overrides it the menu opens at the cursor rather
        /// than next to the button.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementProperty = DependencyProperty.Register(
            nameof(PopupPlacement),
            typeof(PlacementMode),
            typeof(SydalinPopupMenu),
            new UIPropertyMetadata(PlacementMode.MousePoint));

        public static readonly DependencyProperty PopupWidthProperty = DependencyProperty.Register(
            nameof(PopupWidth),
            typeof(double),
            typeof(SydalinPopupMenu),
            new UIPropertyMetadata(96d));

        public static readonly DependencyProperty PopupHorizontalOffsetProperty = DependencyProperty.Register(
            nameof(PopupHorizontalOffset),
            typeof(double),
            typeof(SydalinPopupMenu),
            new UIPropertyMetadata(0d));

        public static readonly DependencyProperty PopupVerticalOffsetProperty = DependencyProperty.Register(
            nameof(PopupVerticalOffset),
            typeof(double),
            typeof(SydalinPopupMenu),
            new UIPropertyMetadata(0d));

        /// <summary>
        /// No default list; an empty menu shows until a host supplies one.
        /// </summary>
        public static readonly DependencyProperty PopupMenuListProperty = DependencyProperty.Register(
            nameof(PopupMenuList),
            typeof(ObservableCollection<SydalinPopupMenuItem>),
            typeof(SydalinPopupMenu),
            new UIPropertyMetadata(null));

        #endregion


        /// <summary>
        /// Initializes a new instance of the SydalinPopupMenu class.
        /// </summary>
        public SydalinPopupMenu()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Gets or sets the style used by the button.
        /// </summary>
        public Style ButtonStyle
        {
            get => (Style)GetValue(ButtonStyleProperty);
            set => SetValue(ButtonStyleProperty, value);
        }

        /// <summary>
        /// Gets or sets the template used to display the items of the popup menu.
        /// </summary>
        public DataTemplate PopupItemTemplate
        {
            get => (DataTemplate)GetValue(PopupItemTemplateProperty);
            set => SetValue(PopupItemTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the button is visible.
        /// </summary>
        public bool IsButtonVisible
        {
            get => (bool)GetValue(IsButtonVisibleProperty);
            set => SetValue(IsButtonVisibleProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the popup menu is open.
        /// </summary>
        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        /// <summary>
        /// Gets or sets a collection used to generate the items of the popup menu.
        /// </summary>
        public ObservableCollection<SydalinPopupMenuItem> PopupMenuList
        {
            get => (ObservableCollection<SydalinPopupMenuItem>)GetValue(PopupMenuListProperty);
            set => SetValue(PopupMenuListProperty, value);
        }

        /// <summary>
        /// Gets or sets the placement mode of the popup menu.
        /// Default value: PlacementMode.MousePoint.
        /// </summary>
        public PlacementMode PopupPlacement
        {
            get => (PlacementMode)GetValue(PopupPlacementProperty);
            set => SetValue(PopupPlacementProperty, value);
        }

        /// <summary>
        /// Gets or sets the decired width of the popup menu.
        /// </summary>
        public double PopupWidth
        {
            get => (double)GetValue(PopupWidthProperty);
            set => SetValue(PopupWidthProperty, value);
        }

        /// <summary>
        /// Gets or sets the horizontal distance between the target origin and the popup alignment point.
        /// Default value: 0.
        /// </summary>
        public double PopupHorizontalOffset
        {
            get => (double)GetValue(PopupHorizontalOffsetProperty);
            set => SetValue(PopupHorizontalOffsetProperty, value);
        }

        /// <summary>
        /// Gets or sets the vertical distance between the target origin and the popup alignment point.
        /// Default value: 0.
        /// </summary>
        public double PopupVerticalOffset
        {
            get => (double)GetValue(PopupVerticalOffsetProperty);
            set => SetValue(PopupVerticalOffsetProperty, value);
        }


        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PopupMenuListCommand.SelectedItem is null)
                return;

            // The null check above is covered by this pattern too; items of any other type are
            // ignored, and the popup stays open.
            if (PopupMenuListCommand.SelectedItem is not SydalinPopupMenuItem item)
                return;

            // The command gets the host's DataContext, not the item, so one command can serve the
            // whole list.
            if (item.Command is not null && item.Command.CanExecute(DataContext))
            {
                item.Command.Execute(DataContext);
            }

            // Closing the popup clears the selection through OnIsPopupOpenChanged, so the same
            // item can be picked again next time.
            SetValue(IsPopupOpenProperty, false);
        }

        /// <summary>
        /// Any open or close clears the ListBox selection; without this, choosing the item that is
        /// already selected would raise no SelectionChanged.
        /// </summary>
        private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is SydalinPopupMenu control is false)
                return;

            // Setting SelectedItem to null raises SelectionChanged again, and
            // ListBoxSelectionChanged returns early when nothing is selected.
            control.PopupMenuListCommand.SelectedItem = null;
        }

        /// <summary>
        /// Marks mouse moves inside the popup as handled so they do not bubble to elements beneath
        /// the menu.
        /// </summary>
        private void OnPopupMenuMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            e.Handled = true;
        }
    }
}
