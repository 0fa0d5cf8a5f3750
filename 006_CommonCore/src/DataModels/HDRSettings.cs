using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Settings for HDR processing.
    /// </summary>
    public class HDRSettings
    {
        /// <summary>
        /// Is Ghost Reduction enabled
        /// </summary>
        public bool IsGhostReduction { get; set; }

        /// <summary>
        /// Image Number
        /// </summary>
        public int ImageNumber { get; set; }

        /// <summary>
        /// Amount
        /// </summary>
        public GhostReductionAmount Amount { set; get; }

        /// <summary>
        /// Chromatic aberration removal
        /// </summary>
        public bool IsChromaticAberrationRemoval { get; set; }

        /// <summary>
        /// Is Alignment
        /// </summary>
        public bool IsAlignment { get; set; }

        /// <summary>
        /// Is Denoise Enabled
        /// </summary>
        public bool IsDenoiseEnabled { get; set; }

        /// <summary>
        /// Is set single image HDR
        /// </summary>
        public bool SingleImageHDR { get; set; }
    }
}
