using System.Drawing;
using System.IO;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Describes image information
    /// </summary>
    public class ImageInfo
    {
        #region Public Vars
        /// <summary>
        /// Gets/sets file information
        /// </summary>
        public FileInfo FileInfo { get; set; }

        /// <summary>
        /// Gets/sets Original Image Size.
        /// </summary>
        public Size ImageSize { set; get; }

        /// <summary>
        /// Gets/sets current image Size.
        /// </summary>
        public Size CurrentImageSize { set; get; }

        /// <summary>
        /// Gets/sets Images Count in original file.
        /// </summary>
        public int OriginalImagesCount { get; set; }
        /// <summary>
        /// Exposure and lens fields default to 0 when the metadata lacks them.
        /// </summary>
        public float IsoSpeed { get; set; }
        public float ShutterSpeed { get; set; }
        public float FNumber { get; set; }
        public float FocalLength { get; set; }
        public float FocalLength35mm { get; set; }
        public float AvgEV { get; set; }
        public float MinEV { get; set; }
        public float MaxEV { get; set; }
        public float MinFocalLength { get; set; }
        public float MaxFocalLength { get; set; }
        public float MinShutter { get; set; } 
        public float MaxShutter { get; set; }
        /// <summary>
        /// ColorDepth is an int while the other measurements are floats.
        /// </summary>
        public int ColorDepth { get; set; }
        public string CameraName { get; set; }
        /// <summary>
        /// Canonized camera model name
        /// </summary>
        public string CameraModel { get; set; } 
        #endregion
    }
}
