/*
 * Applies a history step to a document of type T, taken either from a parsed plist DictionaryNode
 * or from a path to the step. Both overloads take the render and layers managers, a cancellation
 * token and canSetDocumentLoading, which defaults to true.
 */
using System.Threading;
using System.Threading.Tasks;
using PListNet.Nodes;

namespace Common.Core.Interfaces.History
{
	public interface IDeserializeHistoryStep
	{
		Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, DictionaryNode rootNode, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T: IImageDocument;
		Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, string pathToStep, CancellationToken cancellationToken, bool canSetDocumentLoading = true) where T : IImageDocument;
    }
}
