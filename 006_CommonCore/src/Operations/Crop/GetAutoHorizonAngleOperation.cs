/*
 * Asks the manager for the automatic horizon angle and returns that value unchanged as the
 * operation's float result.
 */
namespace Common.Core.Operations.Crop
{
    public class GetAutoHorizonAngleOperation : ProcessingOperationWaitable<float>
    {
        #region Ctor

        public GetAutoHorizonAngleOperation()
        {
        }

        #endregion

        #region Protected methods

        protected override float ExecuteOperation(Interfaces.IProcessingExtended operationManager)
        {
            return operationManager.GetAutoHorizonAngle();
        }

        #endregion
    }
}
