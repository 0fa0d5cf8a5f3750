using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Operations
{
    /// <summary>
    /// Задание, которое выполняется на определенном обработчике
    /// </summary>
    public abstract class ProcessingOperation : Operation<Interfaces.IProcessingExtended>
    {
        /// <summary>
        /// Defaults to the runtime type name; subclasses can override it to add detail to traces.
        /// </summary>
        public virtual string GetTraceMessage()
        {
            return GetType().Name;
        }
    }
}
