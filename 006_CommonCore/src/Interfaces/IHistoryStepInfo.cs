/*
 * Declares read-only guid, name, info and hash strings for one history step.
 */
using System;


namespace Common.Core.Interfaces
{
    public interface IHistoryStepInfo
    {
        string Guid { get; }
        string StepName { get; }
        string StepInfo { get; }
        string Hash { get; }
    }
}
