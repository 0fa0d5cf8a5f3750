/*
 * Two commands that forward a setting to IProcessingExtended. One sets the image orientation and
 * does nothing without a manager. The other installs a MiplImageProcessor and returns true once
 * the call returns.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Operations
{
    public class SetImageOrientationOperation : ProcessingOperation
    {
        public ImageOrientationEnum ImageOrientationEnum { get; set; }

        public SetImageOrientationOperation(ImageOrientationEnum imageOrientationEnum)
        {
            ImageOrientationEnum = imageOrientationEnum;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetImageOrientation(ImageOrientationEnum);
        }
    }

    public class SetMiplProcessorOperation : ProcessingOperationWaitable<bool>
    {
        private MiplImageProcessor Processor { get; set; }

        public SetMiplProcessorOperation(MiplImageProcessor processor)
        {
            // A null processor is rejected here at construction with NullReferenceException, not
            // later during execution.
            Processor = processor ?? throw new System.NullReferenceException();
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager.SetMiplProcessor(Processor);
            return true;
        }
    }
}
