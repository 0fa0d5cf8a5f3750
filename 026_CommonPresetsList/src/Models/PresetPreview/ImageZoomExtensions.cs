/*
 * Crops a preview image to the part of the full image that the view currently shows, so the
 * preview matches the zoomed view. Both scales are ratios to the full image size. The visible
 * rectangle's origin is mapped by the preview-to-image ratio. The crop size is the preview size
 * multiplied by the visible fraction of the image.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Images;
using Common.ImageProcessing.Primitives;

namespace Common.PresetsList.Models.PresetPreview;

internal static class ImageZoomExtensions
{
    public static async Task<IImage> ZoomAsync(this IImage image, IImageState imageState, CancellationToken token)
    {
        var previewSize = new IntSize((int)image.Width, (int)image.Height);
        var imageRect = imageState.GetVisibleImageRect();
        var imageSize = imageState.GetImageSize();

        var scale = GetScale(imageRect.Size, imageSize);
        var locationScale = GetScale(previewSize, imageSize);

        // Example: image 4000x3000, visible rect at (1000,750) sized 2000x1500, preview 400x300.
        // The location scale 0.1 gives origin (100,75), and the scale 0.5 gives a crop of 200x150.
        var rect = GetPreviewVisibleImageRect(imageRect, scale, locationScale, previewSize);
        return await image.GetImagePartAsync(rect, token).FreeContext();
    }

    private static IntRect GetPreviewVisibleImageRect(IntRect imageRect, Scale scale, Scale locationScale,
        IntSize previewSize)
    {
        return new IntRect(Scale(imageRect.Location, locationScale), Scale(previewSize, scale));
    }

    private static Scale GetScale(this IntSize partSize, IntSize fullSize)
    {
        var scaleX = (double)partSize.Width / fullSize.Width;
        var scaleY = (double)partSize.Height / fullSize.Height;
        return new Scale(scaleX, scaleY);
    }

    /// <summary>
    /// IntPoint and IntSize are modified as parameters and then returned, so the caller's values
    /// are not the ones changed.
    /// </summary>
    private static IntPoint Scale(this IntPoint point, Scale scale)
    {
        point.X = Round(point.X * scale.ScaleX);
        point.Y = Round(point.Y * scale.ScaleY);

        return point;
    }

    private static IntSize Scale(this IntSize size, Scale scale)
    {
        size.Width = Round(size.Width * scale.ScaleX);
        size.Height = Round(size.Height * scale.ScaleY);

        return size;
    }

    /// <summary>
    /// Math.Round's default midpoint-to-even rule applies, so 2.5 rounds to 2 and 3.5 rounds to 4.
    /// </summary>
    private static int Round(double value) => (int)System.Math.Round(value);
}
