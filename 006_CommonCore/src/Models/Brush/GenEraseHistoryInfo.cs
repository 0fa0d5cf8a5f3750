/*
 * Immutable holder of a mask identifier, a state identifier and a MaskExists flag, all fixed at
 * construction.
 */
namespace Common.Core.Models.Brush;

public class GenEraseHistoryInfo
{
    public string MaskId { get; }

    public string StateId { get; }

    public bool MaskExists { get; }
    
    public GenEraseHistoryInfo(string maskId, string stateId, bool maskExists)
    {
        MaskId = maskId;
        StateId = stateId;
        MaskExists = maskExists;
    }
}
