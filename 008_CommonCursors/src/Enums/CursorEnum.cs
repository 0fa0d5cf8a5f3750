/*
 * Selects the cursor bitmap and hotspot a rotating behavior asks CursorHelper for.
 */
namespace Common.Cursors.Enums
{
    public enum CursorEnum
    {
        HandOpen,
        HandClosed,
        Picker,
        Rotate,
        Zoom,
        Resize,
    }
}
