/*
 * Actions on a studio light spot, fixed at 0 to 9; moves span MoveStarted at 5, Moving at 6 and
 * MoveCompleted at 7.
 */
namespace Common.Infrastructure.Enums;

public enum StudioLightSpotActions
{
    None = 0,
    Added = 1,
    Removed = 2,
    Hid = 3,
    Showed = 4,
    MoveStarted = 5,
    Moving = 6,
    MoveCompleted = 7,
    ColorChanged = 8,
    SelectionChanged = 9,
}
