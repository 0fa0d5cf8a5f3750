/*
 * Sends a single point to the manager's Stroke. The result is always true, including when the
 * manager is null and nothing is sent.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class StrokeOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties
        /// <summary>
        /// The point is stored by value, because System.Windows.Point is a struct.
        /// </summary>
        private Point Point
        {
            get;
            set;
        }
        #endregion

        #region Ctor
        public StrokeOperation(Point point)
        {
            Point = point;
        }
               
        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.Stroke(Point);
            }            

            return true;
        }
        #endregion
    }
}
