/*
 * Lets the user pick a background colour from a list in a popup and stores the choice in
 * CommonSettings. The constructor makes SetBackgroundColor the action of the ChangeBackground
 * command, so the same saving path runs whether a colour comes from that command or from the list.
 * When IsPopupVisible becomes true, the colour currently held in settings is selected in
 * ColorsListBox. Picking a different item sets BackgroundColorSelected, saves the colour and
 * closes the popup; closing moves focus onward unless a placement target is set. The placement and
 * offset properties only hold values and have no logic in this class.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Common.Infrastructure.Mediators;
using Common.Settings;

namespace Common.Styles.UserControls
{
    /// <summary>
    /// Interaction logic for PopupBackgroundColor.xaml
    /// </summary>
    public partial class PopupBackgroundColor
    {
        public static readonly DependencyProperty IsPopupVisibleProperty =
            DependencyProperty.Register(nameof(IsPopupVisible), typeof(bool), typeof(PopupBackgroundColor),
                new PropertyMetadata(OnIsPopupVisibleChanged));

        public static readonly DependencyProperty BackgroundColorSelectedProperty =
            DependencyProperty.Register(nameof(BackgroundColorSelected), typeof(SolidColorBrush),
                typeof(PopupBackgroundColor));

        public static readonly DependencyProperty PopupPlacementProperty =
            DependencyProperty.Register(nameof(PopupPlacement), typeof(PlacementMode), typeof(PopupBackgroundColor));

        public static readonly DependencyProperty PopupPlacementTargetProperty =
            DependencyProperty.Register(nameof(PopupPlacementTarget), typeof(UIElement), typeof(PopupBackgroundColor));

        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
            DependencyProperty.Register(nameof(PopupHorizontalOffset), typeof(double), typeof(PopupBackgroundColor));

        public static readonly DependencyProperty PopupVerticalOffsetProperty =
            DependencyProperty.Register(nameof(PopupVerticalOffset), typeof(double), typeof(PopupBackgroundColor));

        /// <summary>
        /// The default list is a single BackgroundColorList created once in the metadata, so every
        /// instance that does not set its own list shares that same collection.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorListProperty =
            DependencyProperty.Register(nameof(BackgroundColorList), typeof(ObservableCollection<BackgroundColor>),
                typeof(PopupBackgroundColor),
                new PropertyMetadata(new BackgroundColorList()));

        public PopupBackgroundColor()
        {
            InitializeComponent();

            // Plain assignment replaces any action set earlier, so the most recently constructed
            // PopupBackgroundColor is the one that handles ChangeBackground.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>()
                                    .PanelsVisibilityCommands.ChangeBackground.ActionExecute =
                SetBackgroundColor;
        }

        public bool IsPopupVisible
        {
            get { return (bool)GetValue(IsPopupVisibleProperty); }
            set { SetValue(IsPopupVisibleProperty, value); }
        }

        public SolidColorBrush BackgroundColorSelected
        {
            get { return (SolidColorBrush)GetValue(BackgroundColorSelectedProperty); }
            set { SetValue(BackgroundColorSelectedProperty, value); }
        }

        public PlacementMode PopupPlacement
        {
            get { return (PlacementMode)GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }
        }

        public UIElement PopupPlacementTarget
        {
            get { return (UIElement)GetValue(PopupPlacementTargetProperty); }
            set { SetValue(PopupPlacementTargetProperty, value); }
        }

        public double PopupHorizontalOffset
        {
            get { return (double)GetValue(PopupHorizontalOffsetProperty); }
            set { SetValue(PopupHorizontalOffsetProperty, value); }
        }

        public double PopupVerticalOffset
        {
            get { return (double)GetValue(PopupVerticalOffsetProperty); }
            set { SetValue(PopupVerticalOffsetProperty, value); }
        }

        public ObservableCollection<BackgroundColor> BackgroundColorList
        {
            get { return (ObservableCollection<BackgroundColor>)GetValue(BackgroundColorListProperty); }
            set { SetValue(BackgroundColorListProperty, value); }
        }

        public void SelectCurrentBackgroundColorInList()
        {
            SolidColorBrush currentColor = CommonSettings.Instance.GetSelectedBackgroundColor();
            // Colours are compared by their string form, such as "#FF000000", not by brush
            // reference, so a brush from settings matches an equal list entry; with no match
            // FirstOrDefault yields null and the selection is cleared. ItemsSource is expected to
            // be a BackgroundColorList.
            BackgroundColor selectedColor = (ColorsListBox.ItemsSource as BackgroundColorList).Where(x =>
                x.Color.Color.ToString() == currentColor.Color.ToString()).FirstOrDefault();

            ColorsListBox.SelectedItem = selectedColor;
        }

        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection, including when no list entry matches the stored colour,
            // raises this handler with no item; that case is ignored.
            if (ColorsListBox.SelectedItem == null)
            {
                return;
            }

            SolidColorBrush colorSelected = (ColorsListBox.SelectedItem as BackgroundColor).Color;
            SolidColorBrush currentSelectedColor = CommonSettings.Instance.GetSelectedBackgroundColor();
            // SetCurrentValue updates BackgroundColorSelected while keeping any binding set on it.
            SetCurrentValue(BackgroundColorSelectedProperty, colorSelected);
            // Opening the popup selects the stored colour, and that selection arrives here with an
            // equal colour, so nothing is saved and the popup stays open; only a different colour
            // is saved and closes it.
            if (colorSelected.Color.ToString() != currentSelectedColor.Color.ToString())
            {
                SetBackgroundColor(colorSelected);
            }
        }

        private void SetBackgroundColor(SolidColorBrush colorSelected)
        {
            if (colorSelected == null)
            {
                return;
            }

            CommonSettings.Instance.SelectBackgroundColor(colorSelected);
            // Setting IsPopupVisible to false runs OnIsPopupVisibleChanged, which moves focus away
            // from the closed popup.
            SetCurrentValue(IsPopupVisibleProperty, false);
        }

        private static void OnIsPopupVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is PopupBackgroundColor popupBackgroundColor)) return;

            // At this point the property already holds the new value, so reading IsPopupVisible
            // equals args.NewValue.
            if (popupBackgroundColor.IsPopupVisible)
            {
                popupBackgroundColor.SelectCurrentBackgroundColorInList();
            }
            else
            {
                popupBackgroundColor.ChangeFocus();
            }
        }

        private void ChangeFocus()
        {
            // With a placement target, focus is left where it is; without one, focus moves to the
            // next element in tab order after this control.
            if (PopupPlacementTarget != null)
            {
                return;
            }

            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
            MoveFocus(request);
        }
    }
}
