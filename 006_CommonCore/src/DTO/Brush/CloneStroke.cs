using System.Collections.Generic;
using Common.Core.Models.Zoom.Points;
using MiplWrapper;

namespace Common.Core.DTO.Brush
{
    /// <summary>
    /// Stroke with clone points - used for clone stamp brush module
    /// </summary>
    public class CloneStroke : Stroke
    {
        /// <summary>
        /// Like <see cref="ImagePoint"/> to which we continue cloning. Like source point in Photoshop 
        /// </summary>
        public ImagePoint ClonePoint { get; }

        /// <summary>
        /// Like <see cref="ImagePoint"/> from which we are cloning. Like destination point in PS
        /// </summary>
        public ImagePoint StampPoint { get; }

        /// <summary>
        /// Create clone stroke
        /// </summary>
        public CloneStroke(ImagePoint clonePoint, ImagePoint stampPoint, BrushSettingWrapper settings, IList<ImagePoint> points) : base(settings, points)
        {
            // The clone and stamp points are fixed for the life of the stroke; a different offset
            // needs a new stroke.
            ClonePoint = clonePoint;
            // Unlike the history state, there is no "not set" check here, so a default point is
            // stored as is.
            StampPoint = stampPoint;
        }
    }
}
