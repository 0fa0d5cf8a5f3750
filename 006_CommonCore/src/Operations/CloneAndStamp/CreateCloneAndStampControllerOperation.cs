/*
 * Keeps a layer ID from construction. It asks the manager to create a clone-and-stamp controller
 * for that layer, but only when CanExecute accepts the manager; it always returns true.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CreateCloneAndStampControllerOperation : CloneAndStampOperationBase<bool>
    {
        #region Properties
        private uint LayerID
        {
            get;
            set;
        }
        #endregion

        #region Ctor

        public CreateCloneAndStampControllerOperation(uint layerID)
        {
            LayerID = layerID;
        }
        
        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.CreateMiplCloneAndStampController(LayerID);
            }

            return true;
        }

        #endregion        
    }
}
