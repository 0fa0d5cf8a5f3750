/*
 * Serializable signature blend modes numbered by position from Normal as 0, so reordering them
 * changes each name's number.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
    [System.Serializable]
    public enum SignatureBlendModes
    {
        Normal,
        Darken,
        Multiply,
        ColorBurn,
        Lighten,
        Screen,
        Overlay,
        SoftLight,
        HardLight,
        Difference,
        Subtract,
        Hue,
        Color,
        Luminosity
    }
}
