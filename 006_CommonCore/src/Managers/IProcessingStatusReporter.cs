/*
 * Reports status changes as a flag, a text and the filter type.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Core.Managers
{
    public interface IProcessingStatusReporter
    {
        event Action<bool, string, FilterType> StatusChanged;
    }
}
