using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Operations
{
    /// <summary>
    /// Задание для паузирования операций
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PauseOperation<T> : ProcessingOperationWaitable<T>
    {
        /// <summary>
        /// Мередача в качестве параметра функцию, с помощью которой будут
        /// происходить паузирующие операции
        /// </summary>
        Func<IProcessingExtended, T> Function { get; set; }

        public PauseOperation(Func<IProcessingExtended, T> func)
        {
            Function = func;
        }

        protected override T ExecuteOperation(IProcessingExtended processingManager)
        {
            // Runs on the processing queue, so the caller's function executes while other queued
            // operations wait.
            return Function.Invoke(processingManager);
        }
    }
}
