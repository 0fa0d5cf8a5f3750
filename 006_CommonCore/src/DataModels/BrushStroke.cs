using Common.Core.Interfaces;
using Common.Core.Models.Zoom.Points;
using Common.Infrastructure.Extensions;
using Common.ImageProcessing.Primitives;
using MiplWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Brush stroke.
    /// </summary>
    public class BrushStroke
    {
        /// <summary>
        /// Null when built through the internal constructor. SequenceEqual with a null comparer
        /// falls back to the default equality of ImagePoint.
        /// </summary>
        private readonly IPointComparer _pointComparer;

        /// <summary>
        /// Points inside the <see cref="IntSize"/>.
        /// </summary>
        public List<ImagePoint> Points
        { get; internal set; }

        /// <summary>
        /// Brush settings.
        /// </summary>
        public BrushSettingWrapper BrushSettings
        { get; internal set; }

        /// <summary>
        /// Brush mode.
        /// </summary>
        public BrushModeEnum Mode
        { get; internal set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="brushSettings">Brush setting.</param>
        /// <param name="mode">Mode.</param>
        /// <param name="pointComparer">Point comparer.</param>
        public BrushStroke(BrushSettingWrapper brushSettings, BrushModeEnum mode, IPointComparer pointComparer)
            : this()
        {
            BrushSettings = brushSettings.OrThrowIfNull(nameof(brushSettings));
            Mode = mode;
            _pointComparer = pointComparer;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal BrushStroke()
        {
            // Points starts empty, never null, so Equals can compare strokes that have no points
            // yet.
            Points = new List<ImagePoint>();
        }

        /// <summary>
        /// Determines whether the specified <see cref="BrushStroke" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="BrushStroke" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="BrushStroke" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var result = false;

            // Null or any other type gives false, never an exception.
            var strokesDef = obj as BrushStroke;
            if (strokesDef != null)
            {
                // Only opacity, softness and radius count, each compared with a tolerance. Other
                // brush settings do not affect equality.
                var equalSettigns = BrushSettings.Opacity.IsCloseTo(strokesDef.BrushSettings.Opacity)
                                    && BrushSettings.Softness.IsCloseTo(strokesDef.BrushSettings.Softness)
                                    && BrushSettings.Radius.IsCloseTo(strokesDef.BrushSettings.Radius);

                var equalMode = Mode == strokesDef.Mode;

                // Order matters: the same points in a different order make the strokes unequal.
                // This instance's comparer is used for both sides.
                var equalsPoint = Points.SequenceEqual(strokesDef.Points, _pointComparer);

                result = equalSettigns && equalMode && equalsPoint;
            }

            return result;
        }
    }
}
