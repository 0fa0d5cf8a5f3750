/*
 * Task-returning form of the same two navigation hooks, arrival with a document and leaving.
 */
using System.Threading.Tasks;

namespace Common.Core.Interfaces {
	public interface INavigateAwareAsync {
		Task OnNavigateToAsync(IImageDocument document);
		Task OnNavigateFromAsync();
	}
}
