/*
 * Builds a round cursor from nested circles and an optional hotspot mark, sized in device pixels
 * for the main window's display. Half of the diameter is scaled by the window's device transform
 * and then sets the circle sizes. The inner circle also uses softness and is left out for
 * Selection.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Cursors.Behaviors;
using Common.Cursors.Management;
using Common.Infrastructure.Enums.Cursors;

namespace Common.Cursors.Helpers;

public static class RoundedCursorHelper
{
    public static Cursor GetNewCursor(double diameter, double softness, HotspotType hotspotIcon, bool drawHotspot)
    {
        if (Application.Current.MainWindow is null)
            return System.Windows.Input.Cursors.Arrow;

        var geometry = hotspotIcon switch
        {
            HotspotType.Splitter => GeometryHotspotGenerator.GetSplitter(),
            HotspotType.Subtraction => GeometryHotspotGenerator.GetMinus(),
            HotspotType.Addition => diameter % 2 == 0 ? GeometryHotspotGenerator.GetEvenPlus() : GeometryHotspotGenerator.GetOddPlus(),
            _ => null,
        };

        // TransformToDevice maps device-independent units to pixels. At 150% scaling, a diameter
        // of 20 gives 10 × 1.5 = 15. Without a presentation source the value is 1.
        var t = PresentationSource.FromVisual(Application.Current.MainWindow)?.CompositionTarget?.TransformToDevice;
        var renderDiameter = t is { } m ? m.Transform(new Point(diameter / 2, 0)).X : 1d;

        var drawingGroup = new DrawingGroup();
        drawingGroup.Children.Add(GeometryHotspotGenerator.GetExternalСircle(renderDiameter));
        // The middle circle is one unit smaller than the outer circle.
        drawingGroup.Children.Add(GeometryHotspotGenerator.GetMiddleCircle(renderDiameter - 1));

        if (hotspotIcon != HotspotType.Selection)
            drawingGroup.Children.Add(GeometryHotspotGenerator.GetInternalСircle(renderDiameter, softness));

        // The mark is added only when a geometry exists and drawHotspot is true.
        if (geometry is not null & drawHotspot)
            drawingGroup.Children.Add(geometry);

        return CustomCursor.CreateCursorFromDrawing(drawingGroup, default);
    }
}
