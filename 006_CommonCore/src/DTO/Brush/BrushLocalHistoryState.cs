using System;
using System.Collections.Generic;
using MiplWrapper;

namespace Common.Core.DTO.Brush
{
    /// <summary>
    /// Local history state for brush module erase operations
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{GetInfo()}")]
    public class BrushLocalHistoryState : BaseLocalHistoryState<EraseStroke>
    {
        /// <summary>
        /// Stores empty strokes collection and current tiled storage identifier
        /// </summary>
        public BrushLocalHistoryState(Guid tiledState) : this(new LinkedList<EraseStroke>(), tiledState)
        {
        }

        /// <summary>
        /// Stores stroke collection and current tiled storage identifier but now how it appeared, what strokes it followed, etc...
        /// </summary>
        public BrushLocalHistoryState(LinkedList<EraseStroke> strokes, Guid tiledState) : base(strokes, tiledState)
        {
        }

        /// <summary>
        /// Storing value of brush mode that was used for this stroke
        /// </summary>
        public BrushModeEnum BrushMode { get; set; }
    }
}
