/*
 * Abstract base for brush managers. Subclasses implement mask clearing, the brush start and
 * finish, settings and strokes. This class pauses and resumes rendering by queuing a
 * PauseOperation on the main processing queue and waiting for it to complete.
 */
using System.Threading.Tasks;
using Common.Core.DTO.Brush;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Infrastructure.Common.Extensions;
using MiplWrapper;

namespace Common.Core.Operations.Brush
{
    public abstract class BaseBrushManager
    {
        readonly IProcessingManager _processingManager;

        protected BaseBrushManager(IProcessingManager processingManager)
        {
            _processingManager = processingManager;
        }

        public abstract void ClearMask();
        public abstract void StartBrush();
        public abstract void FinishBrush();
        public abstract void SetBrushSetting(BrushSettingWrapper brushSetting);
        public abstract Task StrokeAsync(Stroke stroke);

        /// <summary>
        /// Completes only after the main queue has run the disable step, so later work can rely on
        /// rendering being off.
        /// </summary>
        public async Task DisableRenderAsync()
        {
            var operation = new PauseOperation(processing => processing.DisableRender());
            await _processingManager.EnqueueOperationMainAsync<bool>(operation).FreeContext();
        }

        /// <summary>
        /// Counterpart of DisableRenderAsync. It waits on the same main queue, so it runs after
        /// anything queued before it.
        /// </summary>
        public async Task ResumeRenderAsync()
        {
            var operation = new PauseOperation(processing => processing.ResumeRender());
            await _processingManager.EnqueueOperationMainAsync<bool>(operation).FreeContext();
        }
    }
}
