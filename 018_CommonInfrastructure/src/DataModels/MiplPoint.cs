namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// A point in image coordinates as the image engine takes it.
    /// </summary>
    public struct MiplPoint
    {
        public MiplPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
