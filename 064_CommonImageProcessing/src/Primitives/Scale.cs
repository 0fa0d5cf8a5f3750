namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Scale factors along the two axes.
    /// </summary>
    public struct Scale
    {
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }

        public Scale(double scaleX, double scaleY)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }
    }
}
