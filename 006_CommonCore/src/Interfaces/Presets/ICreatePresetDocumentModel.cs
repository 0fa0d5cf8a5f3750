/*
 * Clones an image document asynchronously, using the given event aggregator and filter group
 * factory, and can be cancelled by token.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces.Filters;
using Prism.Events;

namespace Common.Core.Interfaces.Presets
{
	public interface ICreatePresetDocumentModel
	{
		Task<IImageDocument> CloneDocumentAsync(IImageDocument original, IEventAggregator eventAggregator, IFiltersGroupFactory filtersGroupFactory, CancellationToken token);
	}
}
