// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: EXIF values used to group brackets.
namespace MiplWrapper
{
    public class BatchExifData
    {
        public double? FNumber { get; set; }
        public double? ExposureTime { get; set; }
        public double? ExposureBiasValue { get; set; }
        public double? ISOSpeedRatings { get; set; }
        public double? ShutterSpeedValue { get; set; }
        public double? FocalLength { get; set; }
        public int? ExposureProgram { get; set; }
        public int? Orientation { get; set; }
        public System.DateTime? DateTimeOriginal { get; set; }
        public System.DateTime? Timestamp { get; set; }
    }
}
