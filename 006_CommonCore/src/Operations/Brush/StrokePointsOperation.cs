/*
 * Sends a list of points to the manager's Stroke overload that takes a list. The result is true
 * whether or not a manager was present.
 */
using MiplWrapper;
using System.Collections.Generic;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class StrokePointsOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties
        private List<Point> Points
        {
            get;
            set;
        }
        #endregion

        #region Ctor
        public StrokePointsOperation(List<Point> points)
        {
            // The list reference is stored without copying. Items the caller adds or removes
            // before execution are included in what Stroke receives.
            Points = points;
        }
       
        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.Stroke(Points);
            }
            
            return true;
        }
        #endregion
    }
}
