/*
 * Produces a merged image at a requested size. It builds a short-lived Processing object over the
 * processor returned by the manager's CopyMiplImageProcessor, reads its current image, and
 * disposes it. The image then completes the waitable task of the base class.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Interfaces;
using Unity;
using Common.Core.DataModels;
using Common.Core.Managers;
using MiplWrapper;

namespace Common.Core.Operations
{
    public class GetMergedImageOperation : ProcessingOperationWaitable<IMiplImage>
	{
		private Size _size;

        public GetMergedImageOperation(Size size)
        {
            _size = size;
        }

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            IMiplImage tempImage = null;
            ProcessingSettings processingSettings = new ProcessingSettings(Color.AliceBlue, "*", "*", null);

            // The using block disposes the Processing object right after GetCurrentImage, so the
            // image reference is taken before disposal.
            using (Common.Core.Processing.Processing imageProcessing = new Common.Core.Processing.Processing(
                processingManager.CopyMiplImageProcessor(),
                ProcessingTypeEnum.MergedImage,
                processingSettings)
            )
            {
                tempImage = imageProcessing.GetCurrentImage(_size);
            }

            return tempImage;
        }
    }
}
