/*
 * A menu control whose entries come from PopupMenuList and are shown with PopupItemTemplate. The
 * other properties set the button's style and visibility and the popup's placement, width, offsets
 * and open state. Picking an entry in the list runs its Command with this control's DataContext as
 * parameter when CanExecute allows, then closes the popup. Every change of IsPopupOpen clears the
 * list's selection, so the next pick registers as a new selection even if it is the same entry.
 */
namespace Common.UserControls.Controls
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Common.MVVM.DataModels;

    /// <summary>
    /// Interaction logic for SydalinPopupMenu.xaml
    /// </summary>
    public partial class SydalinPopupMenu : UserControl
    {
        #region Dependency Properties

        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.Register(
                 nameof(ButtonStyle),
                 typeof(Style),
                 typeof(SydalinPopupMenu), 
                 new PropertyMetadata(null)
            );
        
    public static readonly DependencyProperty PopupItemTemplateProperty =
            DependencyProperty.Register(
                 nameof(PopupItemTemplate),
                 typeof(DataTemplate),
                 typeof(SydalinPopupMenu), 
                 new PropertyMetadata(null)
            );

    public static readonly DependencyProperty IsButtonVisibleProperty =
            DependencyProperty.Register(
                 nameof(IsButtonVisible),
                 typeof(bool),
                 typeof(SydalinPopupMenu), 
                 new PropertyMetadata(true)
            );

        /// <summary>
        /// Only a change callback is given, so the default is false; OnIsPopupOpenChanged runs on
        /// each change, opening or closing.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register(
                 nameof(IsPopupOpen),
                 typeof(bool),
                 typeof(SydalinPopupMenu), 
                 new PropertyMetadata(OnIsPopupOpenChanged)
            );

        /// <summary>
        /// Defaults to MousePoint; the width defaults to 96 and both offsets to 0.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementProperty =
            DependencyProperty.Register(
                 nameof(PopupPlacement),
                 typeof(PlacementMode),
                 typeof(SydalinPopupMenu), 
                 new UIPropertyMetadata(PlacementMode.MousePoint)
            );

      public static readonly DependencyProperty PopupWidthProperty =
      DependencyProperty.Register(
           nameof(PopupWidth),
           typeof(double),
           typeof(SydalinPopupMenu),
           new UIPropertyMetadata(96.0)
      ); 

      public static readonly DependencyProperty PopupHorizontalOffsetProperty =
      DependencyProperty.Register(
           nameof(PopupHorizontalOffset),
           typeof(double),
           typeof(SydalinPopupMenu),
           new UIPropertyMetadata(0.0)
      );

      public static readonly DependencyProperty PopupVerticalOffsetProperty =
      DependencyProperty.Register(
           nameof(PopupVerticalOffset),
           typeof(double),
           typeof(SydalinPopupMenu),
           new UIPropertyMetadata(0.0)
      );


      /// <summary>
      /// Null by default, so the list has no entries until a collection is assigned.
      /// </summary>
      public static readonly DependencyProperty PopupMenuListProperty =
            DependencyProperty.Register(
                 nameof(PopupMenuList),
                 typeof(ObservableCollection<SydalinPopupMenuItem>),
                 typeof(SydalinPopupMenu), 
                 new UIPropertyMetadata(null)
            );
        #endregion

        public SydalinPopupMenu()
        {
            InitializeComponent();
        }

        public Style ButtonStyle
        {
            set => SetValue(ButtonStyleProperty, value);
            get => (Style)GetValue(ButtonStyleProperty);
        }

        public DataTemplate PopupItemTemplate
        {
            set => SetValue(PopupItemTemplateProperty, value);
            get => (DataTemplate)GetValue(PopupItemTemplateProperty);
        }

        public bool IsButtonVisible
        {
            set => SetValue(IsButtonVisibleProperty, value);
            get => (bool)GetValue(IsButtonVisibleProperty);
        }

        public bool IsPopupOpen
        {
            set => SetValue(IsPopupOpenProperty, value);
            get => (bool)GetValue(IsPopupOpenProperty);
        }

      public ObservableCollection<SydalinPopupMenuItem> PopupMenuList
      {
         set => SetValue(PopupMenuListProperty, value);
         get => (ObservableCollection<SydalinPopupMenuItem>)GetValue(PopupMenuListProperty);
      }

        public PlacementMode PopupPlacement
        {
            set => SetValue(PopupPlacementProperty, value);
            get => (PlacementMode)GetValue(PopupPlacementProperty);
        }

      public double PopupWidth
        {
         set => SetValue(PopupWidthProperty, value);
         get => (double)GetValue(PopupWidthProperty);
        }

      public double PopupHorizontalOffset
      {
         set => SetValue(PopupHorizontalOffsetProperty, value);
         get => (double)GetValue(PopupHorizontalOffsetProperty);
        }

      public double PopupVerticalOffset
      {
         set => SetValue(PopupVerticalOffsetProperty, value);
         get => (double)GetValue(PopupVerticalOffsetProperty);
      }

        /// <summary>
        /// Runs the chosen entry's command and closes the popup. It reads SelectedItem from the
        /// PopupMenuListCommand element rather than from the event arguments.
        /// </summary>
        private void ListBoxSelectionChanged(
             object sender,
             SelectionChangedEventArgs e)
        {
            // Returns early when the selection has been cleared, as OnIsPopupOpenChanged does, so
            // clearing never runs a command.
            if (null == PopupMenuListCommand.SelectedItem)
            {
                return;
            }

            // An item of any other type is ignored and the popup stays open.
            if (!(PopupMenuListCommand.SelectedItem is SydalinPopupMenuItem menuItem))
            {
                return;
            }

            // The parameter is this control's DataContext, not the entry. When Command is null or
            // CanExecute is false nothing runs, but the popup still closes.
            if ((menuItem.Command != null) && menuItem.Command.CanExecute(DataContext))
            {
                menuItem.Command.Execute(DataContext);
            }

            // Trace: with the popup open, this sets false, OnIsPopupOpenChanged clears
            // SelectedItem, and the handler then meets a null selection and returns.
            SetValue(IsPopupOpenProperty, false);
        }

        /// <summary>
        /// Dependency property callbacks fire only when the value actually changes, so setting
        /// IsPopupOpen to its current value does not clear the selection.
        /// </summary>
        private static void OnIsPopupOpenChanged(
             DependencyObject sender,
             DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is SydalinPopupMenu sydalinPopupMenu))
            {
                return;
            }

          sydalinPopupMenu.PopupMenuListCommand.SelectedItem = null;
     }

        /// <summary>
        /// Marking the bubbling MouseMove as handled keeps ancestors' ordinary MouseMove handlers
        /// from being invoked for it.
        /// </summary>
        private void OnPopupMenuMouseMove(
             object sender,
             MouseEventArgs e)
        {
            e.Handled = true;
        }
    }
}
