// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: the crop of a processor.
namespace MiplWrapper
{
    public class CropSettingWrapper
    {
        public float CropAngle { get; set; }
        public System.Drawing.Point CropLocation { get; set; }
        public System.Drawing.Size CropSize { get; set; }
    }
}
