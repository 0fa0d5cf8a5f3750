using System;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// The shooting data of an image as read from its metadata.
    /// </summary>
    public class ImageAttributesModel
    {
        public DateTime? DateTaken { get; set; }
        public string CameraModel { get; set; } = string.Empty;
        public string LensPrettyName { get; set; } = string.Empty;
        public int ISO { get; set; }
        public double Aperture { get; set; }
        public double ExposureValue { get; set; }
        public double FocalLength { get; set; }
        public double ShutterSpeed { get; set; }
        public int WhiteBalance { get; set; }
        public int MeteringMode { get; set; }
        public int WhiteBalanceIconType { get; set; }

        /// <summary>
        /// Returns an empty string when the date is unknown.
        /// </summary>
        public string GetImageDateTime(string format) => DateTaken?.ToString(format) ?? string.Empty;
    }
}
