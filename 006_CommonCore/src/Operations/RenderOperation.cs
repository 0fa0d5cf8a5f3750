/*
 * Renders with a stored RenderSetting on the processing manager, tagged with an id taken from the
 * generator at construction. Callers await the result through the base class's task.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Operations
{
    /// <summary>
    /// Команда запуска рендеринга. Полученное задание выполняется на текущем клиентском плагине
    /// </summary>
    public class RenderOperation : ProcessingOperationWaitable<IRenderResult>
    {
        readonly long _id;

        public RenderSetting RenderSetting { get; set; }

        public RenderOperation(IOperationIdGenerator idGenerator, RenderSetting renderSetting)
        {
            // The id is fixed at construction, so GetID and the later Render call see the same
            // value even if RenderSetting is replaced.
            _id = idGenerator.GetId();
            RenderSetting = renderSetting;
        }

        public long GetID()
        {
            return _id;
        }

        protected override IRenderResult ExecuteOperation(IProcessingExtended processingManager)
        {
            var result = processingManager.Render(
                    _id,
                    RenderSetting
                );

            return result;
        }
    }
}
