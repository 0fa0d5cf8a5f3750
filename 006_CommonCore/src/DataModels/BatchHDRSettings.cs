using Common.Infrastructure.Enums;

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
    }
}
