/*
 * Raises InstantScrollChanged before the base handles each scroll change, and shows the vertical
 * scrollbar before any vertical-offset scroll requested through this type.
 */
using System;
using System.Windows.Controls;

namespace Common.UI.Controls.ScrollViewers;

public class ChatScrollViewer : InertedScrollViewer
{
    public event Action InstantScrollChanged;

    protected override void OnScrollChanged(ScrollChangedEventArgs e)
    {
        InstantScrollChanged?.Invoke();
        base.OnScrollChanged(e);
    }

    public void ScrollToVerticalOffset(double offset)
    {
        VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
        base.ScrollToVerticalOffset(offset);
    }
}
