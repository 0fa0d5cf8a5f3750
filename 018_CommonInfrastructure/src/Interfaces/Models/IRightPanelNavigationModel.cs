/*
 * Declares switching the right panel between settings, default and edits views, with an event
 * carrying the new view.
 */
using System;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface IRightPanelNavigationModel
    {
        void SetSettingsView();
        void SetDefaultView();
        void ShowCurrentEditInEditsView();
        event Action<Object> CurrentViewChanged;

        bool IsDevelopMode { get; }
    }
}
