namespace Common.UserControls.Colors
{
    /// <summary>
    /// The shared colours; applications derive from it to change them.
    /// </summary>
    public class CommonColorsProvider : IColorsProvider
    {
    }
}
