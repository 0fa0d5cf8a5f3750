/*
 * Asks the processing manager to clear its cache, and does nothing when no manager is given.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Operations
{
	public class ClearCacheOperation : ProcessingOperation
	{
		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.ClearCache();
			}
		}
	}
}
