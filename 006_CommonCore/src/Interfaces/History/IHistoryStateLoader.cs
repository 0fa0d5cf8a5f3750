/*
 * Reads a history state at a path into a plist dictionary node.
 */
using PListNet.Nodes;

namespace Common.Core.Interfaces.History
{
    public interface IHistoryStateLoader
    {
        DictionaryNode Load(string pathToState, bool isSync = false);
    }
}
