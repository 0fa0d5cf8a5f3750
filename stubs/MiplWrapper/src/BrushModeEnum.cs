// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: brush modes.
namespace MiplWrapper
{
    /// <summary>
    /// Brush modes. Callers use several names for the same mode; each name is kept.
    /// </summary>
    public enum BrushModeEnum
    {
        Draw = 0,
        MIPL_BRUSH_MODE_DRAW = Draw,
        Star = Draw,
        Mask = Draw,
        Dodge = Draw,

        Erase = 1,
        MIPL_BRUSH_MODE_ERASE = Erase,
        Eraser = Erase,
        Snowflake = Erase,

        Burn = 2,
        MIPL_BRUSH_MODE_BURN = Burn
    }
}
