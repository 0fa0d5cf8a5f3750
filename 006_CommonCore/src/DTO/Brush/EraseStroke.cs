using System.Collections.Generic;
using Common.Core.Models.Zoom.Points;
using MiplWrapper;

namespace Common.Core.DTO.Brush
{
    /// <summary>
    /// Stroke which erase pixels - used for brush module
    /// </summary>
    public class EraseStroke : Stroke
    {
        /// <summary>
        /// Create erase stroke
        /// </summary>
        public EraseStroke(BrushModeEnum brushMode, BrushSettingWrapper settings, IList<ImagePoint> points) : base(settings, points)
        {
            // The mode is kept on each stroke, so strokes in one history state may differ in mode
            // from the state's own BrushMode.
            BrushMode = brushMode;
        }

        /// <summary>
        /// The brush mode of this stroke
        /// </summary>
        public BrushModeEnum BrushMode { get; }
    }
}
