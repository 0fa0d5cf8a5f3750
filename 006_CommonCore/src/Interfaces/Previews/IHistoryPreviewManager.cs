/*
 * Declares a cancellable request to refresh a history preview from resource info when needed.
 */
using Common.Core.DataModels.History;
using System.Threading;

namespace Common.Core.Interfaces.Previews
{
    public interface IHistoryPreviewManager
    {
        void UpdatePreviewIfNeeded(ResourcesInfo resourcesInfo, CancellationToken cancellationToken);
    }
}
