/*
 * Declares a memberless interface among the image-processing primitives.
 */
namespace Common.ImageProcessing.Primitives
{
    public interface IMiplBlendMode
    {
    }
}
