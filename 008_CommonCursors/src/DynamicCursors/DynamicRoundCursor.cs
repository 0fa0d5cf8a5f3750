/*
 * Keeps a round cursor that is rebuilt from radius, softness, hotspot type and the enabled flag,
 * and exposes it through the Cursor property. Each setter stores a value and calls UpdateCursor
 * only when the value differs, so repeating a value does not rebuild the cursor. Radius and
 * softness are compared with IsNotCloseTo rather than exact equality.
 */
using System;
using System.Windows.Input;
using Common.Cursors.Helpers;
using Common.Infrastructure.Enums.Cursors;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Cursors;
using Common.MVVM;

namespace Common.Cursors.DynamicCursors;
public class DynamicRoundCursor : ObservableItem, IDynamicCursor
{
    private IDisposable _cursor;
    public HotspotType CursorHotspot { get; private set; }
    public double Radius { get; private set; }
    public double Softness { get; private set; }

    public bool IsEnabled { get; private set; } = true;

    public IDisposable Cursor { get => _cursor; private set => SetProperty(ref _cursor, value); }

    /// <summary>
    /// Starts as the standard arrow. No round cursor is built until a setter changes a value.
    /// </summary>
    public DynamicRoundCursor() : this(System.Windows.Input.Cursors.Arrow)
    {
    }

    public DynamicRoundCursor(Cursor cursor)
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

    public void SetRadius(int radius)
    {
        if (Radius.IsNotCloseTo(radius))
        {
            Radius = radius;
            UpdateCursor();
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        if (IsEnabled != isEnabled)
        {
            IsEnabled = isEnabled;
            UpdateCursor();
        }
    }

    public void SetSoftness(int softness)
    {
        if (Softness.IsNotCloseTo(softness))
        {
            Softness = softness;
            UpdateCursor();
        }
    }

    /// <summary>
    /// When disabled, the cursor is hidden with Cursors.None. Otherwise Radius is passed as the
    /// helper's diameter, and the hotspot mark is drawn only for radii above 20. For example, 21
    /// draws the mark and 20 does not.
    /// </summary>
    private void UpdateCursor() => Cursor = IsEnabled
            ? RoundedCursorHelper.GetNewCursor(Radius, Softness, CursorHotspot, Radius > 20)
            : System.Windows.Input.Cursors.None;
}
