namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Point or shift vector in image coordinates.
    /// </summary>
    public struct Offset
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Offset(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
