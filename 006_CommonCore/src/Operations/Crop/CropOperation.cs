/*
 * Two crop commands for IProcessingExtended. One passes a crop description to the manager. The
 * other asks the manager for an automatic crop rectangle for an aspect ratio given as separate X
 * and Y values.
 */
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Crop
{
    public class CropOperation : ProcessingOperation
    {
        public ICropAdjustment CropAdjustment { get; set; }

        public CropOperation(ICropAdjustment cropAdjustment)
        {
            // Builds a new CropAdjustment from the angle, location, center and size, so later
            // reassignments on the caller's object do not change what is sent. A null input stays
            // null and is passed to the manager as null.
            CropAdjustment = (cropAdjustment == null)
                           ? null
                           : new DataModels.CropAdjustment {CropAngle = cropAdjustment.CropAngle, CropLocation = cropAdjustment.CropLocation, CropCenter = cropAdjustment.CropCenter, CropSize = cropAdjustment.CropSize};
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetCropDescription(CropAdjustment);
        }
    }

    public class GetAutoCropRectOperation : ProcessingOperationWaitable<Rect> 
    {
        private float _aspectX;
        private float _aspectY;

        public GetAutoCropRectOperation(float aspectX, float aspectY) 
        { 
            _aspectX = aspectX;
            _aspectY = aspectY;
        }
           
        protected override Rect ExecuteOperation(IProcessingExtended processingManager) 
        { 
            // The manager is called without a null check, so it must be non-null.
            return processingManager.GetAutoCropRect(_aspectX, _aspectY);  
        }
    } 
}
