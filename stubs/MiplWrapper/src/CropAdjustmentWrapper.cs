// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a crop as stored in a history step.
namespace MiplWrapper
{
    public struct CropAdjustmentWrapper
    {
        public float CropRectX { get; set; }
        public float CropRectY { get; set; }
        public float CropRectWidth { get; set; }
        public float CropRectHeight { get; set; }
        public float ImageSizeWidth { get; set; }
        public float ImageSizeHeight { get; set; }
        public float Rotation { get; set; }
    }
}
