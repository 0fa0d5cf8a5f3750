/*
 * Asks the processing manager whether a layer's mask is empty. It queues a PauseOperation that
 * calls GetMaskEmptyParameters for that layer and returns the task, which completes when the
 * queued operation runs.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using MiplWrapper;
using System.Threading.Tasks;

namespace Common.Core.Models
{
	public class GetEmptyMaskModel
	{
		public Task<MiplMaskEmptyParameters> MaskGetIsEmptyAsync(IProcessingManager processingManager, uint idLayer)
		{
			return GetIsMaskEmptyAsync(processingManager, idLayer);
		}

		private static Task<MiplMaskEmptyParameters> GetIsMaskEmptyAsync(IProcessingManager processingManager, uint idLayer)
		{
			var operationZoom = new PauseOperation<MiplMaskEmptyParameters>(processing => processing.GetMaskEmptyParameters(idLayer));
			var resultTask = processingManager.EnqueueOperationZoomAsync(operationZoom);

			return resultTask;
		}
	}
}
