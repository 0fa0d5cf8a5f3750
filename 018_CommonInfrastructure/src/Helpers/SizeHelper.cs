using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.Helpers;

/// <summary>
/// Provides sizes helper methods.
/// </summary>
public static class SizeHelper
{
    /// <summary>
    /// Gets preview size based on maximum allowed size and original size.
    /// </summary>
    /// <param name="originalSize">Original size.</param>
    /// <param name="maxSize">Maximum allowed size.</param>
    /// <returns>Preview size.</returns>
    public static IntSize GetPreviewSize(IntSize originalSize, int maxSize)
    {
        // An empty source has no aspect ratio, so a square of maxSize is returned instead of
        // dividing by zero.
        if (originalSize.IsEmpty)
        {
            return new IntSize(maxSize, maxSize);
        }

        var ratio = (double)originalSize.Width / originalSize.Height;
        // Only a strictly wider image is fitted by width; a square falls to the other branch and
        // still gives maxSize by maxSize because ratio is 1.
        var resizeByWidth = originalSize.Width > originalSize.Height;
        // Casts truncate rather than round: 4000x3000 with maxSize 1000 gives ratio 1.333 and
        // height 750, so 1000x750.
        var height = resizeByWidth
                         ? (int)(maxSize / ratio)
                         : maxSize;

        // Portrait example: 3000x4000 with maxSize 1000 gives ratio 0.75, so 750x1000.
        return new IntSize(resizeByWidth ? maxSize : (int)(maxSize * ratio), height);
    }
}
