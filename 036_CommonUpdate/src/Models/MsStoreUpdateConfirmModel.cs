/*
 * Holds the callbacks for an MS Store update prompt: its owner sets DownloadUpdate and
 * UpdateFinished, and each choice invokes one; an unset callback makes its choice do nothing.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces;
using Unity;

namespace Common.Update.Models;

internal class MsStoreUpdateConfirmModel
{
    [Dependency] 
    public IMSStoreHelper MSStoreHelper { get; init; } = null!;

    public Action? DownloadUpdate { get; set; }

    public Action? UpdateFinished { get; set; }

    public void InstallUpdate()
    {
        DownloadUpdate?.Invoke();
    }

    public void RemindLater()
    {
        UpdateFinished?.Invoke();
    }

    public void OpenMsStore()
    {
        // Fire-and-forget: the method returns before the store page opens.
        MSStoreHelper.OpenApplicationPageAsync().DontAwait();
    }
}
