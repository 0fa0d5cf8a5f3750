/*
 * A waitable operation that sends a list of image points to the processing's Stroke call and
 * reports true.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Models.Zoom.Points;
using Common.Infrastructure.Extensions;

namespace Common.Core.Operations.Brush
{
    /// <summary>
    /// Operation to processing stroke
    /// </summary>
    public class StrokesOperation : ProcessingOperationWaitable<bool>
    {
        readonly IEnumerable<ImagePoint> _points;

        public StrokesOperation(IEnumerable<ImagePoint> points)
        {
            // Null points are rejected here, not when the operation executes.
            _points = points.OrThrowIfNull(nameof(points));
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            // The sequence is copied to a list only at execution, so a lazy sequence is enumerated
            // then. True is returned even when processing is null.
            processingManager?.Stroke(_points.ToList());
            return true;
        }
    }
}
