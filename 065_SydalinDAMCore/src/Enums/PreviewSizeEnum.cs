namespace Sydalin.DAM.Core.Enums
{
    /// <summary>
    /// Preview sizes by their longer side in pixels; the values compare by size.
    /// </summary>
    public enum PreviewSizeEnum
    {
        Size120Px = 120,
        Size150Px = 150,
        Size300Px = 300,
        Size900Px = 900,
        Size2000Px = 2000
    }
}
