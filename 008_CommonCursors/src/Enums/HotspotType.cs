/*
 * Chooses the hotspot icon passed to the round-cursor SetCursor override.
 */
namespace Common.Cursors.Enums
{
    public enum HotspotType
    {
        HorizontalSplitter,
        Plus,
        Minus,
        OuterCircleOnly,
        CenterLeftAligned,
        CenterWithOffset,
        TopLeft,
        ModesErase,
    }
}
