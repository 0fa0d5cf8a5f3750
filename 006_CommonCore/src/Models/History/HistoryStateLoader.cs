/*
 * Reads a history state plist file into its root dictionary node, using the synchronous helper
 * reader when isSync is true.
 */
using PListNet;
using PListNet.Nodes;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces.History;

namespace Common.Core.Models.History
{
	public class HistoryStateLoader : IHistoryStateLoader
	{
		public DictionaryNode Load(string pathToState, bool isSync)
		{
			return isSync ? PListHelper.GetRootNodeFromFileSync(pathToState) : PListHelper.GetRootNodeFromFile(pathToState);
		}
	}
}
