using MiplWrapper;

namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The histogram of the rendered image, read through the engine's result factory.
    /// </summary>
    public interface IImageHistogram : IResultFactory
    {
    }
}
