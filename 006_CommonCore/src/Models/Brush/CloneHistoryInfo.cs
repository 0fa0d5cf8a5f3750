/*
 * Immutable record pairing a clone identifier and an edit-state identifier with two Offset points,
 * ClonePoint and StampPoint, all fixed at construction.
 */
using Common.ImageProcessing.Primitives;

namespace Common.Core.Models.Brush;

public class CloneHistoryInfo
{
    public string CloneId { get; }
    
    public string EditStateId { get; }
    
    public Offset ClonePoint { get; }
    
    public Offset StampPoint { get; }

    public CloneHistoryInfo(string cloneId, string editStateId, Offset clonePoint, Offset stampPoint)
    {
        CloneId = cloneId;
        StampPoint = stampPoint;
        ClonePoint = clonePoint;
        EditStateId = editStateId;
    }
}
