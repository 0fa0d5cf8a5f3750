/*
 * Adds to a parse result the image path, document info, history steps, active step index and cache
 * manager.
 */
using Common.Core.DataModels.History;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.History
{
	public interface IDeserializeDocumentResult : IHistoryParseResult
	{
		string ImagePath { get; }
		IDocumentInfo DocumentInfo { get; }
		System.Collections.Generic.List<HistoryStepInfo> HistorySteps { get; }
		ICacheManager CacheManager { get; }
		int ActiveHistoryStepIndex { get; }
	}
}
