namespace Common.UserControls.Colors
{
    /// <summary>
    /// Supplies the colours an application starts with; handed to ColorsStorage.Init at start-up.
    /// </summary>
    public interface IColorsProvider
    {
    }
}
