using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Brush;

/// <summary>
/// Mutable holder for a local mask's id, its type, the detected AI objects per type, and an untyped
/// payload.
/// </summary>
public class MaskingLocalHistoryInfo : IMaskingLocalHistoryInfo
{
    public string MaskId { get; set; }

    public object Data { get; set; }

    public MaskingType MaskingType { get; set; }

    public IReadOnlyDictionary<MaskingType, IReadOnlyList<AIMaskingObject>> MaskingObjects { get; set; }
}
