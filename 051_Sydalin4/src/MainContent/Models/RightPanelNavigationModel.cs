using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// Chooses what the right panel shows: the settings view, or its default content (null). The
    /// edits view is a tab of the panel and is opened through the right panel navigation event.
    /// </summary>
    public class RightPanelNavigationModel : IRightPanelNavigationModel
    {
        private readonly IEventAggregator _eventAggregator;

        public RightPanelNavigationModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public event Action<object> CurrentViewChanged;

        public bool IsDevelopMode => NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.Develop;

        public void SetSettingsView() => CurrentViewChanged?.Invoke(NavigationToViewEnum.SettingsView);

        public void SetDefaultView() => CurrentViewChanged?.Invoke(null);

        public void ShowCurrentEditInEditsView() =>
            _eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Publish(NavigationToViewRightPanelEnum.Edit);
    }
}
