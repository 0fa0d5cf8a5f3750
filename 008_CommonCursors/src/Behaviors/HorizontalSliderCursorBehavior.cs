/*
 * Shows a splitter-shaped custom cursor while the pointer is over the attached element and clears
 * it when the pointer leaves. The mouse handlers are hooked in OnAttached and removed in
 * OnDetaching. The cursor is built on first entry and reused after that.
 */
using System.Windows;
using System.Windows.Input;
using Common.Cursors.Management;
using Microsoft.Xaml.Behaviors;

namespace Common.Cursors.Behaviors;

public class HorizontalSliderCursorBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// Built on first entry and cached, so the drawing is turned into a cursor once per behavior
    /// instance.
    /// </summary>
    private Cursor _cursor;
    protected override void OnAttached()
    {
        AssociatedObject.MouseEnter += OnMouseEnter;
        AssociatedObject.MouseLeave += OnMouseLeave;
        base.OnAttached();
    }

    protected override void OnDetaching()
    {
        AssociatedObject.MouseEnter -= OnMouseEnter;
        AssociatedObject.MouseLeave -= OnMouseLeave;
        base.OnDetaching();
    }

    private void OnMouseLeave(object sender, MouseEventArgs e)
    {
        // A null OverrideCursor hands the cursor back to the elements' own Cursor properties.
        Mouse.OverrideCursor = null;
    }

    private void OnMouseEnter(object sender, MouseEventArgs e)
    {
        // The splitter is applied only while the element is not focused.
        if (AssociatedObject.IsMouseOver && !AssociatedObject.IsFocused)
            Mouse.OverrideCursor = _cursor ?? (_cursor = GetHorizontalCursor());
    }

    private Cursor GetHorizontalCursor()
    {
        return CustomCursor.CreateCursorFromDrawing(GeometryHotspotGenerator.GetSplitter(), default);
    }
}
