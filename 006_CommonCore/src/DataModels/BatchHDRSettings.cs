using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.DataModels
{
    /// <summary>
    /// HDR settings of a batch: whether the images come in brackets, and which exposure the ghost
    /// reduction takes as reference.
    /// </summary>
    public class BatchHDRSettings : HDRSettings
    {
        public bool IsBracketed { get; set; }

        public EVReference EVReference { get; set; }

        /// <summary>
        /// The engine's merge settings made from these settings.
        /// </summary>
        public static explicit operator HDRSettingWrapper(BatchHDRSettings settings)
        {
            return new HDRSettingWrapper
            {
                Denoise = settings.IsDenoiseEnabled,
                Deghost = settings.IsGhostReduction,
                SingleImageHDR = settings.SingleImageHDR
            };
        }
    }
}
