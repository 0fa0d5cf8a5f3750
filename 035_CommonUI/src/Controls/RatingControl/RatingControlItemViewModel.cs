/*
 * Holds per-item display data: a hover-background flag set through SetProperty, and a tooltip made
 * of the translated "Set rating" text plus the value in parentheses, such as "(3)" for rating 3.
 */
using Common.MVVM;
using Common.Localizer.Helpers;

namespace Common.UI.Controls.RatingControl;

public class RatingControlItemViewModel : ObservableItem
{
    private bool _isBackgroundVisible;

    public string ToolTipText { get; private set; }

    public bool IsBackgroundVisible
    {
        get => _isBackgroundVisible;
        set => SetProperty(ref _isBackgroundVisible, value);
    }

    public void SetToolTipText(int rating)
    {
        ToolTipText = @"Set rating".Translate() + " " + $"({rating})";
    }
}
