using System;
using System.Collections.Generic;

namespace Common.Core.DTO.Brush
{
    /// <summary>
    /// Local history state for brushes for undo/redo operations
    /// </summary>
    public interface ILocalHistoryState
    {
        /// <summary>
        /// Number of strokes in this state
        /// </summary>
        int StrokesCount { get; }
        
        /// <summary>
        /// ID of image mask state in Tiled file
        /// </summary>
        Guid TiledState { get; }

        /// <summary>
        /// Gives a lot of information about state for debugging and convenience
        /// </summary>
        string GetInfo();
    }

    /// <summary>
    /// Local history state for brushes for undo/redo operations
    /// </summary>
    public interface ILocalHistoryState<TStroke> : ILocalHistoryState where TStroke : Stroke
    {
        /// <summary>
        /// Collection of strokes
        /// </summary>
        LinkedList<TStroke> Strokes { get; }
    }
}
