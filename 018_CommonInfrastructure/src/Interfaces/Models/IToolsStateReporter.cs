/*
 * Pairs a ToolsStateChanged event, carrying a filter type and a changed flag, with a method for
 * raising that state.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models;

public interface IToolsStateReporter
{
    event Action<FilterType, bool> ToolsStateChanged;

    void RaiseStateChanged(FilterType filterType, bool isChanged);
}
