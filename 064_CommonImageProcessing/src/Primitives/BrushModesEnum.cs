/*
 * An enum with no named values, so every value it holds comes from a cast or its default.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum BrushModesEnum
    {
    }
}
