/*
 * Carries the clone source offset and the stamp target offset for one clone-and-stamp history
 * step, along with the scope id it inherits.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.ImageProcessing.Primitives;

namespace Common.Core
{
    public class CloneAndStampHistoryStepEventArgs : LocalHistoryStepEventArgs
    {
        public Offset ClonePoint { get; }

        public Offset StampPoint { get; }
        
        public CloneAndStampHistoryStepEventArgs(Offset clonePoint, Offset stampPoint)
        {
            ClonePoint = clonePoint;
            StampPoint = stampPoint;
        }
    }
}
