/*
 * Shows a row of clickable rating items and keeps a committed Rating apart from a working value
 * that hover, click and left-button drag change. The constructor wires preview mouse handlers on
 * the control and creates RatingItemsCount items, numbered from 1, each with a hover colour taken
 * along a gradient. Hovering an item previews that rating through UpdateRatingView, a click sets
 * or toggles the working value, and a drag sets it from the pointer's x position. Releasing the
 * button or clicking copies the working value into Rating and raises
 * RatingChangedByMouseLeftButton. Leaving the control restores the item states from Rating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Core.DataModels;

namespace Common.UI.Controls.RatingControl;

/// <summary>
/// Interaction logic for RatingControl.xaml
/// </summary>
public partial class RatingControl
{
    public RatingControl()
    {
        InitializeComponent();
        Init();
    }

    public static readonly DependencyProperty BorderPaddingProperty = DependencyProperty.Register(
        "Padding",
        typeof(Thickness),
        typeof(RatingControl), new PropertyMetadata(new Thickness(0)));

    public static readonly DependencyProperty BorderCornerRadiusProperty = DependencyProperty.Register(
        "CornerRadius",
        typeof(CornerRadius),
        typeof(RatingControl), new PropertyMetadata(new CornerRadius(0)));

    public static readonly DependencyProperty BorderBackgroundProperty = DependencyProperty.Register(
        "BorderBackground",
        typeof(Brush),
        typeof(RatingControl), new PropertyMetadata(Brushes.Transparent));

    /// <summary>
    /// When this changes, visibility of unselected items is recomputed; it is also recomputed on
    /// every Rating change.
    /// </summary>
    public static readonly DependencyProperty IsDisabledItemsVisibleProperty = DependencyProperty.Register(
        "IsDisabledItemsVisible",
        typeof(bool),
        typeof(RatingControl),
        new PropertyMetadata(true,
            DisabledItemsVisiblePropertyChanged));

    public static readonly DependencyProperty IsUncheckedItemsVisibleProperty = DependencyProperty.Register(
        "IsUncheckedItemsVisible",
        typeof(bool),
        typeof(RatingControl),
        new PropertyMetadata(true));

    public static readonly DependencyProperty RatingProperty = DependencyProperty.Register(
        "Rating",
        typeof(int),
        typeof(RatingControl),
        new UIPropertyMetadata(0, RatingPropertyChanged));

    /// <summary>
    /// Changing the count rebuilds all items; the default gives five.
    /// </summary>
    public static readonly DependencyProperty RatingItemsCountProperty = DependencyProperty.Register(
        "RatingItemsCount",
        typeof(int),
        typeof(RatingControl),
        new UIPropertyMetadata(5, ImagesCountPropertyChanged));

    public Thickness Padding
    {
        get => (Thickness)GetValue(BorderPaddingProperty);
        set => SetValue(BorderPaddingProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(BorderCornerRadiusProperty);
        set => SetValue(BorderCornerRadiusProperty, value);
    }

    public Brush BorderBackground
    {
        get => (Brush)GetValue(BorderBackgroundProperty);
        set => SetValue(BorderBackgroundProperty, value);
    }

    public bool IsDisabledItemsVisible
    {
        get => (bool)GetValue(IsDisabledItemsVisibleProperty);
        set => SetValue(IsDisabledItemsVisibleProperty, value);
    }

    public bool IsUncheckedItemsVisible
    {
        get => (bool)GetValue(IsUncheckedItemsVisibleProperty);
        set => SetValue(IsUncheckedItemsVisibleProperty, value);
    }

    public int Rating
    {
        get => (int)GetValue(RatingProperty);
        set => SetValue(RatingProperty, value);
    }

    public int RatingItemsCount
    {
        get => (int)GetValue(RatingItemsCountProperty);
        set => SetValue(RatingItemsCountProperty, value);
    }

    /// <summary>
    /// Raised only when a mouse click or button release changes Rating, not when Rating is set from
    /// code.
    /// </summary>
    public event EventHandler RatingChangedByMouseLeftButton;

    /// <summary>
    /// True between a preview left-button press and its release; drag tracking reads it.
    /// </summary>
    private bool _isLeftMouseButtonPressed;
    /// <summary>
    /// Working rating that hover, drag and click update. It is copied into Rating only when the
    /// mouse commits it, and SetRating skips all work when asked for a value equal to it.
    /// </summary>
    private int _currentRating;
    /// <summary>
    /// Cleared on button press so the first mouse move after a press does not change the rating;
    /// later moves while the button is down do.
    /// </summary>
    private bool _needSetRatingByMousePosition;

    private static void RatingPropertyChanged(DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs args)
    {
        if (dependencyObject is RatingControl ratingControl && args.NewValue is int rating)
        {
            // When the change came from RaiseRatingValueChangedByMouse, _currentRating already
            // equals the new value, so only the visibility pass does work.
            ratingControl.SetRating(rating);
            SetDisabledItemsVisibility(ratingControl, ratingControl.IsDisabledItemsVisible);
        }
    }

    private static void ImagesCountPropertyChanged(DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs args)
    {
        if (dependencyObject is RatingControl ratingControl && args.NewValue is int ratingItemsCount)
        {
            // Old items are removed before new ones are created, so the items match the new count.
            ratingControl.ItemsControl.Items.Clear();
            ratingControl.CreateRatingItems(ratingItemsCount);
        }
    }

    private static void DisabledItemsVisiblePropertyChanged(DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs args)
    {
        if (args.NewValue is bool isVisible)
        {
            if (dependencyObject is RatingControl ratingControl)
            {
                SetDisabledItemsVisibility(ratingControl, isVisible);
            }
        }
    }

    private static void SetDisabledItemsVisibility(RatingControl ratingControl, bool isDisabledItemsVisible)
    {
        var ratingControlItems = GetRatingControlItems(ratingControl);

        foreach (var item in ratingControlItems)
        {
            // An item stays visible when it is selected or when disabled items are shown; with the
            // flag off, only selected items remain.
            var visibility = item.IsSelected || isDisabledItemsVisible
                ? Visibility.Visible
                : Visibility.Collapsed;

            item.Visibility = visibility;
        }
    }

    private static IEnumerable<RatingControlItem> GetRatingControlItems(RatingControl ratingControl)
    {
        return ratingControl == null
            ? Enumerable.Empty<RatingControlItem>()
            : ratingControl.ItemsControl.Items.OfType<RatingControlItem>();
    }

    private void Init()
    {
        // Preview events let the control see presses, moves and releases before the child buttons
        // handle them.
        PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
        PreviewMouseMove += OnPreviewMouseMove;
        PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
        MouseLeave += OnMouseLeave;
        // Builds items for the count current at construction; later count changes go through
        // ImagesCountPropertyChanged.
        CreateRatingItems(RatingItemsCount);
    }

    private void OnPreviewMouseMove(object sender, MouseEventArgs e)
    {
        if (_isLeftMouseButtonPressed && _needSetRatingByMousePosition)
        {
            // Position is measured against the control that raised the event, so x runs from 0 at
            // its left edge.
            var mouseXPos = e.GetPosition((UIElement)(sender as System.Windows.Controls.Control)).X;
            SetRatingByMousePosition(mouseXPos);
        }

        _needSetRatingByMousePosition = true;
    }

    private void SetRatingByMousePosition(double mouseXPos)
    {
        int rating;

        // Outside the control the rating clamps: left of it gives 0, right of it gives the item
        // count.
        if (mouseXPos < 0)
        {
            rating = 0;
        }
        else if (mouseXPos > ActualWidth)
        {
            rating = ItemsControl.Items.Count;
        }
        else
        {
            rating = GetRatingByMouseXPosition(mouseXPos);
        }

        SetRating(rating);
    }

    private int GetRatingByMouseXPosition(double mouseXPos)
    {
        // Assumes items share the width evenly. Example: ActualWidth 250 with 5 items gives 50 per
        // item, and x = 120 gives 2.4, truncated to 2, plus 1, so rating 3.
        var ratingItemWidth = ActualWidth / ItemsControl.Items.Count;
        return (int)(mouseXPos / ratingItemWidth) + 1;
    }

    private void SetRating(int rating)
    {
        // Returns early when the value is unchanged, which also stops the Rating change callback
        // from redoing work after a commit.
        if (_currentRating != rating)
        {
            var ratingItemsCount = ItemsControl.Items.Count;

            for (var itemIndex = 0; itemIndex < ratingItemsCount; itemIndex++)
            {
                //first step: get focused rating item by mouse position
                if (ItemsControl.Items[itemIndex] is RatingControlItem ratingItem)
                {
                    // If the pointer is over an item, the hover preview for that item repaints all
                    // items and the loop stops; otherwise each item's state follows the new
                    // rating.
                    if (ratingItem.IsMouseOver)
                    {
                        UpdateRatingView(ratingItem);
                        break;
                    }

                    SetStateRatingItem(ratingItem, itemIndex, rating); 
                }
            }

            // Only the working value is stored; Rating itself is written by
            // RaiseRatingValueChangedByMouse.
            _currentRating = rating;
        }
    }

    private void OnMouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        // Releasing the button ends drag tracking and commits whatever rating the drag or hover
        // left behind.
        _isLeftMouseButtonPressed = false;
        RaiseRatingValueChangedByMouse(sender, e);
    }

    private void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
    {
        _needSetRatingByMousePosition = false;
        _isLeftMouseButtonPressed = true;
    }

    private void CreateRatingItems(int itemsCount)
    {
        for (var index = 0; index < itemsCount; index++)
        {
            // Rating values start at 1, so the item at index 0 stands for rating 1.
            var ratingControlItem = new RatingControlItem(index + 1);
            ratingControlItem.MouseEnter += ItemOnMouseEnter;
            // The colour depends on the item's index and on RatingItemsCount at the time the item
            // is created.
            ratingControlItem.HoverColor = GetBackgroundColor(index);
            ratingControlItem.Click += OnRatingItemClick;
            ItemsControl.Items.Add(ratingControlItem);
        }
    }

    private void ItemOnMouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is RatingControlItem ratingItem)
        {
            UpdateRatingView(ratingItem);
        }
    }

    private void UpdateRatingView(RatingControlItem item)
    {
        var ratingItemCount = RatingItemsCount;

        for (var itemIndex = 0; itemIndex < ratingItemCount; itemIndex++)
        {
            var ratingControlItem = (RatingControlItem)ItemsControl.Items[itemIndex];

            // Items at or above the committed Rating show the hover preview, and items below it
            // are selected up to the hovered item. Example: Rating 2 while hovering item 4 gives
            // indices 0 and 1 Select, 2 and 3 Hover with background, and 4 Unselect.
            if (itemIndex >= Rating)
            {
                var isBackgroundVisible = itemIndex < item.RatingValue;
                SetDataContextIsBackgroundVisible(ratingControlItem.DataContext as RatingControlItemViewModel, isBackgroundVisible);
                ratingControlItem.State = isBackgroundVisible
                    ? RatingControlItem.RatingItemState.Hover
                    : RatingControlItem.RatingItemState.Unselect;
            }
            else
            {
                // Hovering below the committed rating deselects the committed items past the
                // hovered one. For example, Rating 3 while hovering item 1 leaves only index 0
                // selected.
                ratingControlItem.IsSelected = itemIndex < item.RatingValue;
                ratingControlItem.State = ratingControlItem.IsSelected
                    ? RatingControlItem.RatingItemState.Select
                    : RatingControlItem.RatingItemState.Unselect;

                SetDataContextIsBackgroundVisible(ratingControlItem.DataContext as RatingControlItemViewModel,
                    isBackgroundVisible: false);
            }
        }
    }

    private void OnMouseLeave(object sender, MouseEventArgs e)
    {
        var ratingItemCount = RatingItemsCount;

        for (var itemIndex = 0; itemIndex < ratingItemCount; itemIndex++)
        {
            var ratingControlItem = (RatingControlItem)ItemsControl.Items[itemIndex];

            // A zero rating returns every item to Default rather than Unselect.
            if (Rating != 0)
            {
                ratingControlItem.IsSelected = itemIndex < Rating;
                ratingControlItem.State = ratingControlItem.IsSelected
                    ? RatingControlItem.RatingItemState.Select
                    : RatingControlItem.RatingItemState.Unselect;
            }
            else
            {
                ratingControlItem.State = RatingControlItem.RatingItemState.Default;
            }

            SetDataContextIsBackgroundVisible(ratingControlItem.DataContext as RatingControlItemViewModel, false);
        }
    }

    private void OnRatingItemClick(object sender, RoutedEventArgs e)
    {
        if (sender is RatingControlItem ratingItem)
        {
            // Clicking the item that matches the working rating clears it to 0, so a second click
            // on the same item toggles the rating off.
            if (_currentRating == ratingItem.RatingValue)
            {
                SetRating(0);
            }
            else
            {
                SetRating(ratingItem.RatingValue);
            }

            // Commits before repainting, so UpdateRatingView compares against the new Rating.
            RaiseRatingValueChangedByMouse(sender, e);
            UpdateRatingView(ratingItem);
        }
    }

    private void RaiseRatingValueChangedByMouse(object sender, RoutedEventArgs e)
    {
        // Setting Rating triggers RatingPropertyChanged, which refreshes disabled-item visibility
        // before the event is raised.
        if (Rating != _currentRating)
        {
            Rating = _currentRating;
            RatingChangedByMouseLeftButton?.Invoke(sender, e);
        }
    }

    private void SetDataContextIsBackgroundVisible(RatingControlItemViewModel dataContext, bool isBackgroundVisible)
    {
        if (dataContext != null)
        {
            dataContext.IsBackgroundVisible = isBackgroundVisible;
        }
    }

    private void SetStateRatingItem(RatingControlItem ratingItem, int itemIndex, int rating)
    {
        //second step: set state rating item
        if (rating != 0)
        {
            // Items before the rating are selected: with rating 3, indices 0 to 2 are Select and
            // the rest Unselect.
            ratingItem.IsSelected = itemIndex < rating;
            ratingItem.State = ratingItem.IsSelected
                ? RatingControlItem.RatingItemState.Select
                : RatingControlItem.RatingItemState.Unselect;
        }
        else
        {
            ratingItem.State = RatingControlItem.RatingItemState.Default;
        }
    }

    private string GetBackgroundColor(int index)
    {
        var iconColor = CreateIconColor(index);
        return GetIconColor(iconColor);
    }

    private IconColor CreateIconColor(int index)
    {
        // Ends of the gradient: the first item gets upperColor and the last item gets lowerColor.
        var upperColor = "#6670FF";
        var lowerColor = "#EF2223";
        return new IconColor(upperColor, lowerColor, RatingItemsCount, index);
    }

    public string GetIconColor(IconColor iconColor)
    {
        // A single item uses upperColor directly, which also avoids dividing by zero in
        // CalcChannel.
        return iconColor.TotalCount == 1 ? iconColor.UpperColor : GetGradientStop(iconColor);
    }

    private static string GetGradientStop(IconColor iconColor)
    {
        var upperColor = (Color)ColorConverter.ConvertFromString(iconColor.UpperColor)!;
        var lowerColor = (Color)ColorConverter.ConvertFromString(iconColor.LowerColor)!;
        var totalCount = iconColor.TotalCount;
        var index = iconColor.Index;

        var r = CalcChannel(totalCount, index, upperColor.R, lowerColor.R);
        var g = CalcChannel(totalCount, index, upperColor.G, lowerColor.G);
        var b = CalcChannel(totalCount, index, upperColor.B, lowerColor.B);

        // Each channel becomes two uppercase hex digits, giving a #RRGGBB string.
        return $"#{r:X2}{g:X2}{b:X2}";
    }

    private static byte CalcChannel(int totalCount, int index, byte upperChannel, byte lowerChannel)
    {
        // Linear interpolation, upper + (lower - upper) / (count - 1) * index, truncated by the
        // byte cast. Example: channels 100 and 200 with 5 items give 100 + 25 * 2 = 150 for index
        // 2.
        return (byte)(upperChannel + ((float)(lowerChannel - upperChannel) / (totalCount - 1)) * index);
    }
}
