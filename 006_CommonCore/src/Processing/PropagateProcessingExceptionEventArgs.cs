using System;
using Common.Core.Interfaces;

namespace Common.Core.Processing
{
    /// <summary>
    /// Event data for an operation that failed inside a processing.
    /// </summary>
    public class PropagateProcessingExceptionEventArgs : IPropagateExceptionEventArgs<IDisposable>
    {
        public string FileName { get; set; }
        public Exception Exception { get; set; }
        public IDisposable Model { get; set; }
    }
}
