namespace Sydalin.DAM.Infrastructure.ViewModels.Instruments
{
    /// <summary>
    /// An item that can be shown highlighted, e.g. while a tutorial points at it.
    /// </summary>
    public interface IHighlightable
    {
        bool IsHighlighted { get; set; }
    }
}
