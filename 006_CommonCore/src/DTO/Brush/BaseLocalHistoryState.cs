using System;
using System.Collections.Generic;
using Common.Core.Models.Zoom.Points;

namespace Common.Core.DTO.Brush
{
    /// <summary>
    /// Contains common logic for local history states
    /// </summary>
    /// <typeparam name="TStroke">the type of stroke</typeparam>
    [System.Diagnostics.DebuggerDisplay("{GetInfo()}")]
    public abstract class BaseLocalHistoryState<TStroke> : ILocalHistoryState<TStroke> where TStroke : Stroke
    {
        /// <summary>
        /// Collection of strokes that was done to this state
        /// </summary>
        public LinkedList<TStroke> Strokes { get; }

        /// <summary>
        /// number of strokes
        /// </summary>
        public int StrokesCount => Strokes.Count;

        /// <summary>
        /// Gives important but not crucial information about state
        /// </summary>
        /// <returns></returns>
        public virtual string GetInfo() => Strokes.Count > 0 ? $"StrokesCount = {Strokes.Count}; "
            : TiledState != Guid.Empty ? $"TiledState = {TiledState}" : "empty";

        /// <summary>
        /// Key of Tiled Cache where is the state of image (current mask state) lies (stored) 
        /// </summary>
        public Guid TiledState { get; }

        /// <summary>
        /// Stores stroke collection and current tiled storage identifier but now how it appeared, what strokes it followed, etc...
        /// </summary>
        protected BaseLocalHistoryState(LinkedList<TStroke> strokes, Guid tiledState)
        {
            // The strokes list is kept by reference, not copied, so strokes the caller adds to it
            // later also show in this state and in GetInfo.
            TiledState = tiledState;
            // When the list is empty and TiledState is Guid.Empty, GetInfo reports "empty"; a null
            // list would make StrokesCount and GetInfo throw.
            Strokes = strokes;
        }

        /// <summary>
        /// Converts given <see cref="ImagePoint"/> to string for GetInfo method
        /// </summary>
        protected static string PointToString(ImagePoint point) => $"{point.X:F0},{point.Y:F0}";
    }
}
