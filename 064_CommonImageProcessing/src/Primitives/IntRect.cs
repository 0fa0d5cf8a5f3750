namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Rectangle in whole pixels: a location and a size. Interchangeable with System.Drawing.Rectangle.
    /// </summary>
    public record struct IntRect(IntPoint Location, IntSize Size)
    {
        public int X => Location.X;
        public int Y => Location.Y;
        public int Width => Size.Width;
        public int Height => Size.Height;

        public static implicit operator IntRect(System.Drawing.Rectangle rect) =>
            new IntRect(new IntPoint(rect.X, rect.Y), new IntSize(rect.Width, rect.Height));

        public static implicit operator System.Drawing.Rectangle(IntRect rect) =>
            new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
    }
}
