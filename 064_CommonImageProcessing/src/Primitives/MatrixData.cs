namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Affine transform of a layer, in the element order of a 2D matrix.
    /// </summary>
    public struct MatrixData
    {
        public double M11 { get; set; }
        public double M12 { get; set; }
        public double M21 { get; set; }
        public double M22 { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
    }
}
