/*
 * Keeps a layer ID from construction. When executed with a non-null processing manager, it asks
 * that manager to create a brush controller for the layer; with a null manager nothing happens.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class CreateBrushControllerOperation : ProcessingOperation
    {
        #region Properties
        /// <summary>
        /// The ID is passed unchanged to CreateMiplBrushController.
        /// </summary>
        private uint LayerID
        {
            get;
            set;
        }
        #endregion

        #region Ctor
        public CreateBrushControllerOperation(uint layerID)
        {
            LayerID = layerID;
        }
       
        #endregion

        #region Overrides
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.CreateMiplBrushController(LayerID);
            }
        }
        #endregion
    }
}
