using System.Collections.Generic;
using Common.Infrastructure.Enums;
namespace Common.Core.Interfaces
{
    /// <summary>
    /// Local history info for masking.
    /// </summary>
    public interface IMaskingLocalHistoryInfo
    {
        /// <summary>
        /// Mask identifier.
        /// </summary>
        string MaskId
        { get; }

        /// <summary>
        /// Data.
        /// </summary>
        object Data
        { get; }

        /// <summary>
        /// Masking type.
        /// </summary>
        MaskingType MaskingType
        { get; }

        /// <summary>
        /// Masking objects.
        /// </summary>
        IReadOnlyDictionary<MaskingType, IReadOnlyList<Common.ImageProcessing.Primitives.AIMaskingObject>> MaskingObjects
        { get; set; }
    }
}
