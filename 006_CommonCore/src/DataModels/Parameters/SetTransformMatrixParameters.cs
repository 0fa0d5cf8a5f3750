using System.Windows.Media;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Transform of a layer and the document options sent with it to the engine.
    /// </summary>
    public class SetTransformMatrixParameters
    {
        public uint LayerID { get; set; }
        public Matrix Matrix { get; set; }
        public bool IsOriginalLayer { get; set; }
        public bool TransformFromDoc { get; set; }
        public bool AppendCropTransform { get; set; }
        public System.Drawing.Size PreferredCanvasSize { get; set; }
        public bool IsPreviewProcessing { get; set; }
    }
}
