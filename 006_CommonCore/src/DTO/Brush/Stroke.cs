using System.Collections.ObjectModel;
using MiplWrapper;
using System.Collections.Generic;
using Common.Core.Models.Zoom.Points;

namespace Common.Core.DTO.Brush
{
    /// <summary>
    /// Common logic for strokes
    /// </summary>
    public abstract class Stroke : ReadOnlyCollection<ImagePoint>
    {
        /// <summary>
        /// Storing the settings set used for this stroke
        /// </summary>
        public BrushSettingWrapper Settings { get; }

        /// <summary>
        /// Creates stroke where storing settings and his points
        /// </summary>
        protected Stroke(BrushSettingWrapper settings, IList<ImagePoint> points) : base(points)
        {
            // The base ReadOnlyCollection wraps the points list without copying it, so later
            // changes to that list show through the stroke.
            this.Settings = settings;
        }
    }
}
