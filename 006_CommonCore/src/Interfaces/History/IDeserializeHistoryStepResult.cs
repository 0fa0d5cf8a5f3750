/*
 * Extends a parse result with a layer position and an orientation flag.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.History
{
	public interface IDeserializeHistoryStepResult : IHistoryParseResult
	{
		int CurrentLayerPosition { get; set; }
		bool OrientationCanged { get; set; }
	}
}
