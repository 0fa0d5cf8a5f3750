/*
 * Builds a typed document info object from a plist dictionary node.
 */
using PListNet.Nodes;

namespace Common.Core.Interfaces.History
{
	public interface IDocumentInfoFactory<T> where T : IDocumentInfo
	{
		T CreateDocumentInfo(DictionaryNode node);
	}
}
