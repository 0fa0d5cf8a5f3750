/*
 * Declares an image exposed as three controls (plain, uniform, uniform-to-fill) with a width and
 * height, plus an asynchronous, cancellable crop of a rectangle into a new image.
 */
using Common.ImageProcessing.Primitives;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Infrastructure.Images
{
    public interface IImage
    {
        IImageControl Image { get; }

        IImageControl UniformImage { get; }

        IImageControl UniformToFillImage { get; }

        double Width { get; }

        double Height { get; }

        Task<IImage> GetImagePartAsync(IntRect intRect, CancellationToken token = default);
    }
}
