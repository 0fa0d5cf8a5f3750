/*
 * Immutable record of an expand step: a state identifier, Thickness margins, an IntSize and an
 * optional prompt.
 */
using System.Windows;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Models.Brush;

public class GenExpandHistoryInfo
{
    public string StateId { get; }

    /// <summary>
    /// Thickness holds separate left, top, right and bottom amounts.
    /// </summary>
    public Thickness Expand { get; }

    public IntSize Size { get; }

    public string Prompt { get; }
    
    public GenExpandHistoryInfo(string stateId, Thickness expand, IntSize size, string? prompt = null)
    {
        StateId = stateId;
        Expand = expand;
        Size = size;
        Prompt = prompt;
    }

}
