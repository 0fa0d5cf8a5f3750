/*
 * The listening side of the tools and filters tab state, with CurrentTab;
 * IToolsFiltersTabStateReporter has a matching Raise method for each of its three events.
 */
using Common.Infrastructure.Enums;
using System;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface IToolsFiltersTabStateNotifier
    {
        event Action TabChanged;
        event Action<ButtonType> TabNavigated;
        event Action EditsTabLoaded;

        ButtonType CurrentTab { get; }
    }
}
