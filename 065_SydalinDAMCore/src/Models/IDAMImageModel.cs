namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// An image of the catalog.
    /// </summary>
    public interface IDAMImageModel
    {
        string Guid { get; }
        string FilePath { get; }
        int Width { get; }
        int Height { get; }
        long Size { get; }
        bool IsRaw { get; }
        ImageAttributesModel ImageAttributesModel { get; }
        ImageStateModel CurrentState { get; }

        string GetFileName();
    }
}
