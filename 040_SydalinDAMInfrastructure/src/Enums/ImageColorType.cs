namespace Sydalin.DAM.Infrastructure.Enums
{
    /// <summary>
    /// The colour label of an image in the catalog.
    /// </summary>
    public enum ImageColorType
    {
        Nothing,
        Red,
        Yellow,
        Green,
        Blue
    }
}
