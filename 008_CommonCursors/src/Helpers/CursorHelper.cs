/*
 * A single process-wide instance caches the bitmap cursors stored in the Common.Cursors resources.
 * Images listed in _imageNames are loaded into _bitmaps on first request. They are then turned
 * into unrotated cursors in _cursors, with hotspots taken from GetCursorHotspot. Rotated cursors
 * made by GetNewCursor are not cached. PlaceCenter has no CursorEnum entry and keeps its own
 * field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Cursors.Enums;
using Common.Cursors.Management;

namespace Common.Cursors.Helpers;

/// <summary>
/// Holds the bitmap cursors of this assembly. Each bitmap is loaded once and each cursor is built
/// on first use.
/// </summary>
public class CursorHelper
{
    private const string ResourcesPath = "pack://application:,,,/Common.Cursors;component/Resources/";

    /// <summary>
    /// Lazy in its default mode creates the single instance once, even when it is first read from
    /// several threads.
    /// </summary>
    private static readonly Lazy<CursorHelper> _instance = new(() => new CursorHelper());

    private static readonly Dictionary<CursorEnum, string> _imageNames = new()
    {
        { CursorEnum.HandOpen, "hand_open.png" },
        { CursorEnum.HandClosed, "hand_closed.png" },
        { CursorEnum.Picker, "picker.png" },
        { CursorEnum.Rotate, "rotate.png" },
        { CursorEnum.Zoom, "zoom.png" },
        { CursorEnum.Resize, "resize.png" },
    };

    private readonly Dictionary<CursorEnum, BitmapSource> _bitmaps = new();
    private readonly Dictionary<CursorEnum, Cursor> _cursors = new();
    private Cursor _placeCenter;

    public static CursorHelper Instance => _instance.Value;

    public Cursor HandOpen => GetCursor(CursorEnum.HandOpen);

    public Cursor HandClosed => GetCursor(CursorEnum.HandClosed);

    public Cursor Zoom => GetCursor(CursorEnum.Zoom);

    /// <summary>
    /// Its hotspot is the bitmap centre, as with every cursor other than the picker.
    /// </summary>
    public Cursor PlaceCenter => _placeCenter ??= CreateCursor(LoadBitmap("place_center.png"));

    /// <summary>
    /// The picker's tip is its bottom-left corner; every other cursor points from its centre.
    /// </summary>
    public Point GetCursorHotspot(CursorEnum cursor)
    {
        var bitmap = GetCursorBitmapSource(cursor);
        return cursor == CursorEnum.Picker
            ? new Point(0, bitmap.Height)
            : new Point(bitmap.Width / 2, bitmap.Height / 2);
    }

    public BitmapSource GetCursorBitmapSource(CursorEnum cursor)
    {
        // A CursorEnum with no entry in _imageNames throws KeyNotFoundException at the lookup
        // below.
        if (!_bitmaps.TryGetValue(cursor, out var bitmap))
        {
            bitmap = LoadBitmap(_imageNames[cursor]);
            _bitmaps[cursor] = bitmap;
        }

        return bitmap;
    }

    /// <summary>
    /// Turns the image by angle degrees around the hotspot, which stays under the pointer.
    /// </summary>
    public static Cursor GetNewCursor(ImageDrawing imageDrawing, double angle, Point hotspot)
    {
        var transform = new TransformGroup();
        // Moving the hotspot to the origin first makes the rotation turn around it, and
        // CreateCursorFromDrawing with the default hotspot then uses the origin. For a 32x32 image
        // with hotspot (16,16), the drawing spans -16 to 16, so the cursor hotspot lands on pixel
        // (16,16).
        transform.Children.Add(new TranslateTransform(-hotspot.X, -hotspot.Y));
        transform.Children.Add(new RotateTransform(angle));

        var drawingGroup = new DrawingGroup { Transform = transform };
        drawingGroup.Children.Add(imageDrawing);

        return CustomCursor.CreateCursorFromDrawing(drawingGroup, default);
    }

    private Cursor GetCursor(CursorEnum cursor)
    {
        if (!_cursors.TryGetValue(cursor, out var result))
        {
            var bitmap = GetCursorBitmapSource(cursor);
            result = GetNewCursor(new ImageDrawing(bitmap, new Rect(0, 0, bitmap.Width, bitmap.Height)), 0, GetCursorHotspot(cursor));
            _cursors[cursor] = result;
        }

        return result;
    }

    private static Cursor CreateCursor(BitmapSource bitmap) =>
        GetNewCursor(new ImageDrawing(bitmap, new Rect(0, 0, bitmap.Width, bitmap.Height)), 0, new Point(bitmap.Width / 2, bitmap.Height / 2));

    private static BitmapSource LoadBitmap(string name)
    {
        var bitmap = new BitmapImage(new Uri(ResourcesPath + name, UriKind.Absolute));
        // A frozen bitmap is read-only and can be used from any thread.
        bitmap.Freeze();
        return bitmap;
    }
}
