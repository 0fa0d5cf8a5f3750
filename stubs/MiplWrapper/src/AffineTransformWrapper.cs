// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a layer transform.
namespace MiplWrapper
{
    public class AffineTransformWrapper
    {
        public double M11 { get; set; }
        public double M12 { get; set; }
        public double M21 { get; set; }
        public double M22 { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public bool DocumentTransform { get; set; }
        public bool AppendCropTransform { get; set; }
        public System.Drawing.Size PreferredCanvasSize { get; set; }
        public bool IsOriginalLayer { get; set; }
        public bool IsPreviewProcessing { get; set; }

        public static explicit operator AffineTransformWrapper(System.Windows.Media.Matrix matrix)
        {
            return new AffineTransformWrapper
            {
                M11 = matrix.M11,
                M12 = matrix.M12,
                M21 = matrix.M21,
                M22 = matrix.M22,
                OffsetX = matrix.OffsetX,
                OffsetY = matrix.OffsetY
            };
        }
    }
}
