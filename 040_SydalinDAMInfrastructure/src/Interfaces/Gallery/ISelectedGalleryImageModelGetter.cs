/*
 * Gives read-only access to the gallery image model that is currently selected.
 */
namespace Sydalin.DAM.Infrastructure.Interfaces.Gallery
{
    public interface ISelectedGalleryImageModelGetter
    {
        IPreviewGalleryImageModel CurrentGalleryImage { get; }
    }
}
