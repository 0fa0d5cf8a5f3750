/*
 * A parse result that also carries the loaded document of type T.
 */
namespace Common.Core.Interfaces.History
{
	public interface ILoadDocumentResult<T> : IHistoryParseResult where T : IImageDocument
	{
		T Document { get; }
	}
}
