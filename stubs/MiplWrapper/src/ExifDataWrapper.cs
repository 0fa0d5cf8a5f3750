// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: EXIF values of an image.
namespace MiplWrapper
{
    public class ExifDataWrapper
    {
        public float IsoSpeed { get; set; }
        public float ShutterSpeed { get; set; }
        public float FNumber { get; set; }
        public float FocalLength { get; set; }
        public float FocalLength35mm { get; set; }
        public float MinFocalLength { get; set; }
        public float MaxFocalLength { get; set; }
        public float MinShutter { get; set; }
        public float MaxShutter { get; set; }
        public string CameraName { get; set; }
        public string CameraModel { get; set; }
    }
}
