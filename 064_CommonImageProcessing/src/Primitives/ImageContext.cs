/*
 * Declares a memberless class among the image-processing primitives.
 */
namespace Common.ImageProcessing.Primitives
{
    public class ImageContext
    {
    }
}
