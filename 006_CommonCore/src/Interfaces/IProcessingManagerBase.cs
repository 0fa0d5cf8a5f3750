/*
 * Base events for render start and finish, operation failure, all pipelines stopping and image
 * load state changes, plus ClearRender.
 */
using System;

namespace Common.Core.Interfaces
{
    public interface IProcessingManagerBase
    {
        event Action<IRenderSetting> RenderStarted;
        event Action<IRenderResult> RenderFinished;
        event Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed;
        event Action AllProcessingsStopped;
        event Action ImageLoadStateChanged;
        void ClearRender();
    }
}
