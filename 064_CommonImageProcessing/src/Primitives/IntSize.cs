namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Size in whole pixels; compared by value and interchangeable with System.Drawing.Size.
    /// </summary>
    public record struct IntSize(int Width, int Height)
    {
        public static readonly IntSize Empty = new IntSize(0, 0);

        public bool IsEmpty => Width == 0 && Height == 0;

        public static implicit operator IntSize(System.Drawing.Size size) => new IntSize(size.Width, size.Height);

        public static implicit operator System.Drawing.Size(IntSize size) => new System.Drawing.Size(size.Width, size.Height);
    }
}
