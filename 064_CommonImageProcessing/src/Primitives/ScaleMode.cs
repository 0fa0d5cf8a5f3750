/*
 * Declares an enum with no named members; only its default zero exists.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum ScaleMode
    {
    }
}
