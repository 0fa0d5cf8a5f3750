using System;
using System.Collections.Generic;
using Common.Core.Models.Zoom.Points;

namespace Common.Core.DTO.Brush
{
    /// <summary>
    /// Clone stamp local history state
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{GetInfo()}")]
    public class CloneStampLocalHistoryState : BaseLocalHistoryState<CloneStroke>, ICloneStampLocalHistoryState
    {
        /// <summary>
        /// Stores strokes collection and current tiled storage identifier but now how it appeared, what strokes it followed, etc...
        /// If <paramref name="clonePoint"/> or <paramref name="stampPoint"/> is not null so they will be stored to <see cref="IsClonePointSet"/> and <see cref="IsStampPointSet"/>
        /// </summary>
        public CloneStampLocalHistoryState(LinkedList<CloneStroke> strokes, ImagePoint? clonePoint, ImagePoint? stampPoint, Guid tiledState) : this(strokes, clonePoint ?? default, stampPoint ?? default, tiledState)
        {
        }

        /// <summary>
        /// Nullable points become default here, so a point passed as null and a point passed as the
        /// default value are stored the same way and cannot be told apart.
        /// </summary>
        private CloneStampLocalHistoryState(LinkedList<CloneStroke> strokes, ImagePoint clonePoint, ImagePoint stampPoint, Guid tiledState) : base(strokes, tiledState)
        {
            // IsClonePointSet compares against default, so a clone point equal to the default
            // value of ImagePoint counts as not set.
            ClonePoint = clonePoint;
            StampPoint = stampPoint;
        }

        /// <summary>
        /// Gives important but not crucial information about state
        /// </summary>
        public override string GetInfo()
        {
            // Only one point is shown: when both are set, the clone point wins and the stamp point
            // is left out of the text.
            var point = IsClonePointSet ? $"ClonePoint = {PointToString(ClonePoint)}; "
                : IsStampPointSet ? $"StampPoint = {PointToString(StampPoint)}; " : String.Empty;
            // The base text ends with "; " only when strokes exist, so an "empty" or TiledState
            // result runs straight into the point text.
            return base.GetInfo() + point;
        }

        /// <summary>
        /// Clone point value
        /// </summary>
        public ImagePoint ClonePoint { get; set; }

        /// <summary>
        /// Stamp point value
        /// </summary>
        public ImagePoint StampPoint { get; set; }

        /// <summary>
        /// Is <see cref="ClonePoint"/> is not equal to default value of <see cref="ImagePoint"/> or not 
        /// </summary>
        public bool IsClonePointSet => ClonePoint != default;

        /// <summary>
        /// Is <see cref="StampPoint"/> is not equal to default value of <see cref="ImagePoint"/> or not 
        /// </summary>
        public bool IsStampPointSet => StampPoint != default;
    }
}
