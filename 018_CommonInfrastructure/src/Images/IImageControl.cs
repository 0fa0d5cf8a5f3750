/*
 * Declares a displayable image with a size, an asynchronous JPEG save that reports success, and a
 * copy.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Images
{
    public interface IImageControl
    {
        double Height { get; }

        double Width { get; }

        Task<bool> SaveToJpgAsync(string filePath);

        IImageControl Copy { get; }
    }
}
