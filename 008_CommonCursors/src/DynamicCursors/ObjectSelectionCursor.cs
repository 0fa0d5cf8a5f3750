/*
 * Builds a cursor from a plus drawing for Addition or a minus drawing for Subtraction, picked by
 * the hotspot type. It starts as the given cursor, which is the arrow by default. It is rebuilt
 * through GetNewCursor only when SetHotspot receives a different type.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Cursors.Behaviors;
using Common.Cursors.Management;
using Common.Infrastructure.Enums.Cursors;
using Common.Infrastructure.Interfaces.Cursors;
using Common.MVVM;

namespace Common.Cursors.DynamicCursors;

public class ObjectSelectionCursor : ObservableItem, IDynamicCursor
{
    private IDisposable _cursor;
    public IDisposable Cursor { get => _cursor; private set => SetProperty(ref _cursor, value); }
    public HotspotType CursorHotspot { get; private set; }

    public ObjectSelectionCursor() : this(System.Windows.Input.Cursors.Arrow)
    {
    }

    public ObjectSelectionCursor(Cursor cursor)
    {
        Cursor = cursor;
    }

    public void SetHotspot(HotspotType hotspotType)
    {
        if (CursorHotspot != hotspotType)
        {
            CursorHotspot = hotspotType;
            UpdateCursor();
        }
    }

    private void UpdateCursor() => Cursor = GetNewCursor(CursorHotspot);

    /// <summary>
    /// This method is public and reads no instance state, so callers can build a cursor without
    /// changing this object.
    /// </summary>
    public Cursor GetNewCursor(HotspotType hotspotIcon)
    {
        // With no main window, this falls back to the standard arrow, as RoundedCursorHelper does.
        if (Application.Current.MainWindow is null)
            return System.Windows.Input.Cursors.Arrow;

        // Any other hotspot type gives null. The empty drawing group is then still turned into a
        // cursor.
        var geometry = hotspotIcon switch
        {
            HotspotType.Addition => GeometryHotspotGenerator.GetEvenPlus(),
            HotspotType.Subtraction => GeometryHotspotGenerator.GetMinus(),
            _ => null,
        };

        var drawingGroup = new DrawingGroup();
        if (geometry is not null)
            drawingGroup.Children.Add(geometry);

        return CustomCursor.CreateCursorFromDrawing(drawingGroup, default);
    }
}
