/*
 * Makes a GridSplitter reset its neighbouring columns to equal star widths when double-clicked,
 * and keeps touch input on the splitter from touch down to touch up. OnAttached subscribes three
 * handlers and OnDetaching removes the same three, so a handler added to one must also be added to
 * the other.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Common.ImageView.Behaviors;

public class GridSplitterBehavior : Behavior<GridSplitter>
{
    #region Overrides of Behavior

    protected override void OnAttached()
    {
        AssociatedObject.PreviewMouseDoubleClick += PreviewMouseDoubleClick;
        AssociatedObject.PreviewTouchDown += OnPreviewTouchDown;
        AssociatedObject.PreviewTouchUp += OnPreviewTouchUp;
    }

    private void OnPreviewTouchUp(object? sender, TouchEventArgs e)
    {
        AssociatedObject.ReleaseTouchCapture(e.TouchDevice);
        e.Handled = true;
    }

    private void OnPreviewTouchDown(object? sender, TouchEventArgs e)
    {
        // Capturing the touch device sends later touch events to the splitter even after the
        // finger leaves its bounds, until OnPreviewTouchUp releases it.
        e.TouchDevice.Capture(AssociatedObject);
        e.Handled = true;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.PreviewMouseDoubleClick -= PreviewMouseDoubleClick;
        AssociatedObject.PreviewTouchDown -= OnPreviewTouchDown;
        AssociatedObject.PreviewTouchUp -= OnPreviewTouchUp;
    }

    #endregion Overrides of Behavior

    private void PreviewMouseDoubleClick(object sender, RoutedEventArgs e)
    {
        SetSplitterToCenter();
    }

    private void SetSplitterToCenter()
    {
        if (AssociatedObject.Parent is not Grid grid)
        {
            return;
        }

        // Expects a parent grid with at least three columns, with the splitter between columns 0
        // and 2, since fewer columns throw on indexing. Two equal star widths split the remaining
        // space 1:1.
        grid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
        grid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
    }
}
