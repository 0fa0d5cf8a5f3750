namespace Common.Infrastructure.Enums.Cursors;

/// <summary>
/// None is 0, which makes an unset hotspot read as undefined.
/// </summary>
public enum HotspotType
{
    /// <summary>
    /// Undefined Hotspot
    /// </summary>
    None = 0,
    /// <summary>
    /// Horizontal Splitter Hotspot
    /// </summary>
    HorizontalSplitter = 1,
    /// <summary>
    /// Plus Icon Hotspot
    /// </summary>
    Plus = 2,
    /// <summary>
    /// Minus Icon Hotspot
    /// </summary>
    Minus = 3,
    /// <summary>
    /// Outer Circle Only Hotspot
    /// </summary>
    OuterCircleOnly = 4,
    BlueDotted = 5,
    RedDotted = 6,
    Selection = 7,
    InstrumentCenter = 8,
    Default = None,
    Addition = Plus,
    Subtraction = Minus,
    Splitter = HorizontalSplitter,
    CenterLeftAligned = 9,
    CenterWithOffset = 10,
}
