/*
 * Represents one rating step as a button that carries its numeric value and display state as
 * dependency properties. The constructor stores the value and attaches a new view model as the
 * button's DataContext, with tooltip text built from that value. RatingControl later toggles the
 * hover background on that view model and sets State, IsSelected and HoverColor on the button as
 * the pointer moves and clicks.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.UI.Controls.RatingControl;

public class RatingControlItem : Button
{
    public static readonly DependencyProperty StateValueProperty = DependencyProperty.Register(
        "State",
        typeof(RatingItemState),
        typeof(RatingControlItem), new UIPropertyMetadata(RatingItemState.Default));

    public static readonly DependencyProperty RatingValueProperty = DependencyProperty.Register(
        "RatingValue",
        typeof(int),
        typeof(RatingControlItem), new UIPropertyMetadata(0));

    public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
        "IsSelected",
        typeof(bool),
        typeof(RatingControlItem), new UIPropertyMetadata(false));

    public static readonly DependencyProperty HoverColorProperty = DependencyProperty.Register(
        "HoverColor",
        typeof(string),
        typeof(RatingControlItem), new UIPropertyMetadata(string.Empty));

    public static readonly DependencyProperty IsBackgroundVisibleProperty = DependencyProperty.Register(
        "IsBackgroundVisible",
        typeof(bool),
        typeof(RatingControlItem), new UIPropertyMetadata(false));

    public RatingItemState State
    {
        get => (RatingItemState)GetValue(StateValueProperty);
        set => SetValue(StateValueProperty, value);
    }

    public int RatingValue
    {
        get => (int)GetValue(RatingValueProperty);
        set => SetValue(RatingValueProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public string HoverColor
    {
        get => (string)GetValue(HoverColorProperty);
        set => SetValue(HoverColorProperty, value);
    }

    public bool IsBackgroundVisible
    {
        get => (bool)GetValue(IsBackgroundVisibleProperty);
        set => SetValue(IsBackgroundVisibleProperty, value);
    }

    /// <summary>
    /// RatingValue is set first because the tooltip text is built from it.
    /// </summary>
    public RatingControlItem(int ratingValue)
    {
        RatingValue = ratingValue;
        var viewModel = new RatingControlItemViewModel();
        viewModel.SetToolTipText(RatingValue);
        DataContext = viewModel;
    }
    /// <summary>
    /// Default marks no rating at all. Select and Unselect follow the committed or previewed
    /// rating, and Hover marks items inside a hover preview above the committed rating.
    /// </summary>
    public enum RatingItemState
    {
        Default,
        Select,
        Unselect,
        Hover
    }
}
