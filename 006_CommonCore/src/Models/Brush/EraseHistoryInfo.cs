/*
 * Immutable holder of three string identifiers (mask, erase, edit state), set once by the
 * constructor without checks.
 */
namespace Common.Core.Models.Brush;

public class EraseHistoryInfo
{
    public string MaskId { get; }

    public string EraseId { get; }
    
    public string EditStateId { get; }

    public EraseHistoryInfo(string maskId, string eraseId, string editstateId)
    {
        MaskId = maskId;
        EraseId = eraseId;
        EditStateId = editstateId;
    }
}
