/*
 * Pairs Start, which takes a message, and Stop with the ProcessingStarted event, which carries a
 * string, and the ProcessingFinished event.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IAdjustmentStatesReporter
    {
        event Action<string> ProcessingStarted;
        event Action ProcessingFinished;

        void Start(string message);
        void Stop();
    }
}
