namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Point in whole pixels; compared by value.
    /// </summary>
    public record struct IntPoint(int X, int Y)
    {
        public static readonly IntPoint Empty = new IntPoint(0, 0);
    }
}
