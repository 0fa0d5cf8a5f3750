using Sydalin.DAM.Infrastructure.Enums;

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
        /// <summary>
        /// Stars from 0 (unrated) to 5.
        /// </summary>
        int Rating { get; }
        ImageColorType ColorType { get; }
        ImageFlagType FlagType { get; }

        string GetFileName();
    }
}
