/*
 * Reports the catalog's image count and whether it holds any images.
 */
namespace Sydalin.DAM.Core.Interfaces
{
    public interface IImagesManager
    {
        int GetTotalImagesCount();

        bool HasImages();
    }
}
