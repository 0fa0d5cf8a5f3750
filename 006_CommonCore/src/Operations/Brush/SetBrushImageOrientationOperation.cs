/*
 * Keeps an image orientation value from construction. On Execute it passes that value to the
 * manager's SetBrushImageOrientation, and it does nothing when the manager is null.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class SetBrushImageOrientationOperation : ProcessingOperation
    {
        #region Properties
        /// <summary>
        /// The enum value is stored exactly as given and is not checked or converted before being
        /// passed on.
        /// </summary>
        private ImageOrientationEnum ImageOrientation
        {
            get;
            set;
        }
        #endregion

        #region Ctor
        public SetBrushImageOrientationOperation(ImageOrientationEnum imageOrientation)
        {
            ImageOrientation = imageOrientation;
        }
        
        #endregion

        #region Overrides
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetBrushImageOrientation(ImageOrientation);
            }            
        }
        #endregion
    }
}
