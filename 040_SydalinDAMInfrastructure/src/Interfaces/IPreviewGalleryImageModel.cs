/*
 * Represents a gallery entry that exposes its preview image as read-only.
 */
using Common.Infrastructure.Images;

namespace Sydalin.DAM.Infrastructure.Interfaces
{
    public interface IPreviewGalleryImageModel
    {
        public IPreviewImage PreviewImage { get; }
    }
}
